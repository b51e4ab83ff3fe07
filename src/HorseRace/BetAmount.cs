using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace HorseRace
{
    /// <summary>
    /// One position: a horse, or a special position that shows its group's total. Special
    /// positions are staked only through their group and cost no coins.
    /// </summary>
    public class BetAmount : MonoBehaviour
    {
        public float betAmount;
        public bool isSpecialBet;
        public Button BetButton;
        public TextMeshProUGUI totalBetPlaced;
        public GameObject BetHighLight;

        private void Awake()
        {
            BetHighLight.SetActive(false);
            if (!isSpecialBet)
            {
                BetButton.onClick.AddListener(AddBet);
            }
        }

        /// <summary>
        /// Coins are checked first, then the per-position limit, as in AlleLio.
        /// </summary>
        private void AddBet()
        {
            if (PlayerData.Instance.GetTotalCoins() < BetManager.Instance.currentBetAmount)
            {
                Debug.Log("Not enough coins!");
                UIManager.Instance.ShowNotEnoughCoins();
                return;
            }

            if (BetManager.Instance.WouldExceedBetLimit(betAmount, BetManager.Instance.currentBetAmount))
            {
                Debug.Log($"Bet limit exceeded! Maximum per bet: {BetManager.Instance.betLimit}.");
                return;
            }

            if (0 < BetManager.Instance.currentBetAmount)
            {
                BetManager.Instance.AddBets(this, BetManager.Instance.currentBetAmount);
                PlayerData.Instance.SubtractCoins(BetManager.Instance.currentBetAmount);
                betAmount += BetManager.Instance.currentBetAmount;
                SetCurrentBetAmountOnChips();
                SoundManager.Instance.PlayButtonClickSound();
            }
        }

        /// <summary>
        /// A negative amount raises the stake, and DoubleBet relies on that.
        /// </summary>
        public void BackBetAmount(float betAmount, bool addCoins)
        {
            this.betAmount -= betAmount;
            if (addCoins)
            {
                PlayerData.Instance.AddCoins(betAmount);
            }
            SetCurrentBetAmountOnChips();
        }

        public void SetCurrentBetAmountOnChips()
        {
            totalBetPlaced.text = betAmount == 0 ? "" : betAmount.ToString();
            BetHighLight.SetActive(betAmount != 0);
            UIManager.Instance.SetTotalBetPlacedValue();
        }
    }
}
