/*
 * Runs the race sequence. PlayTargetAnimation turns off the betting buttons, schedules the stand
 * and running sounds, and plays the race animation once on track 0. When the animation completes,
 * Win stops the wheel sound and UpdateGameState settles the round. It asks ApiHandler for the
 * timer, the last results and the next draw time, hides the horse animation object, and plays a
 * win or loss outcome.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;
using UnityEngine;

namespace HorseRace
{
    public class HorseRaceSpineAnimController : MonoBehaviour
    {
        [Header("Spine Animation")]
        public SkeletonGraphic spineAnimation;

        [Header("Animation Settings")]
        public string targetAnimation = "0";

        public void Start()
        {
        }

        public void PlayTargetAnimation()
        {
            // The sounds are scheduled and the buttons disabled before the checks below, so both
            // happen even when the animation cannot start, and in that case Win is not reached
            // from here.
            Invoke(nameof(PlayAtStand), .7f);
            Invoke(nameof(PlayRunSound), 7f);
            UIManager.Instance.SetButtonInteractable(false);


            if (spineAnimation == null)
            {
                Debug.LogWarning("Spine animation not assigned.");
                return;
            }

            if (string.IsNullOrEmpty(targetAnimation))
            {
                Debug.LogError("Target animation name is empty.");
                return;
            }

            Spine.TrackEntry entry = spineAnimation.AnimationState.SetAnimation(0, targetAnimation, false);

            // Avoid double subscriptions
            entry.Complete -= OnAnimationComplete;
            entry.Complete += OnAnimationComplete;
        }

        public void PlayAtStand()
        {
            SoundManager.Instance.PlayHorseAtStandSound();
        }
        public void PlayRunSound()
        {
            SoundManager.Instance.PlayHorseRun();
        }

        private void OnAnimationComplete(Spine.TrackEntry trackEntry)
        {
            Debug.LogError("Animation finished: " + trackEntry.Animation.Name);
            Win();
        }

        public void Win()
        {
            HandleWinSounds();
            UpdateGameState();
        }

        private void HandleWinSounds()
        {
            SoundManager.Instance.StopWheelRotateSound();
        }

        private void UpdateGameState()
        {
            // In printer mode the stakes are cleared, with ordinary ones returned, and the buttons
            // come back on here.
            if (ApiHandler.Instance.isPrinterEnabled)
            {
                BetManager.Instance.ClearAllBetAndReturnCoins();
                UIManager.Instance.SetButtonInteractable(true);
            }
            UIManager.Instance.infoPanel.CancelTicketButton.interactable = true;

            ApiHandler.Instance.GetTimer();
            ApiHandler.Instance.FetchLastDrawResults();

            UIManager.Instance.SetTotalWinAmountValue();

            ApiHandler.Instance.FetchNextDrawTime();
            UIManager.Instance.m_HorseAnimGameObject.SetActive(false);
            // In the win case, the take-win popup appears only when there is no printer.
            if (ApiHandler.Instance.GetWinAmountValue() > 0)
            {
                SoundManager.Instance.PlayWinSound();

                if (UIManager.Instance.m_TakeWinPopUp != null && !ApiHandler.Instance.isPrinterEnabled)
                {
                    UIManager.Instance.m_TakeWinPopUp.SetActive(true);
                }
                ApiHandler.Instance.FetchDrawBalance();
            }
            else if (BetManager.Instance.GetTotalBetAmount() > 0)
            {
                // Reached only when stakes remain. In printer mode playerBets was emptied above,
                // so the total is 0 and this branch is skipped.
                SoundManager.Instance.PlayLooseSound();
                BetManager.Instance.ClearPlayerBetsAndNoReturnCoins();
            }
        }
    }
}
