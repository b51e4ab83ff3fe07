/*
 * Turns one clickable bet position into a stake that grows by the chip value held in
 * BetManager.currentBetAmount, on each click or repeatedly while the pointer is held down. Each
 * accepted stake is recorded in BetManager.playerBets and the coins are taken from PlayerData, so
 * the field betAmount and this position's list entry have to move together. Hovering shows a
 * preview of the next total, leaving restores the real one, and a right-click refunds the whole
 * stake. The label is raised with a DOTween move whenever the position shows a stake or preview,
 * and it is lowered again at zero. The SetSerialNumber methods name the GameObject "Bet_" plus a
 * number; BetManager later strips the first four characters of that name to get the draw number it
 * sends.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace AlleLio

{
    /// <summary>
    /// Receives the pointer events itself, while single clicks still come through the BetButton
    /// listener that Awake registers.
    /// </summary>
    public class BetAmount : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {

        /// <summary>
        /// Total staked on this position. Zero means no stake: RefreshVisualState then blanks the
        /// label and hides the highlight. BackBetAmount and BetManager's rebet, double and restore
        /// paths change it directly.
        /// </summary>
        public float betAmount;
        public Button BetButton;
        public TextMeshProUGUI totalBetPlaced;
        /// <summary>
        /// Set on pointer down and cleared on pointer up. It ends the hold loop and tells
        /// OnPointerExit to leave the display alone while a hold is running.
        /// </summary>
        private bool isHolding = false; // Track if the button is being held down
        private Coroutine holdCoroutine; // Store the coroutine
        public GameObject BetHighLight;

        public RectTransform BetNumber; // Reference to BetNumber RectTransform
        /// <summary>
        /// MoveBetNumber raises the label by this much over moveDuration. ResetBetNumberPosition
        /// brings it back to originalAnchoredPos.
        /// </summary>
        private float moveDistance = 8.1f; // Distance BetNumber moves up (in UI units)
        private float moveDuration = 0.1f; // Duration of the move (in seconds)

        /// <summary>
        /// Captured in Awake before any tween runs, so both tweens are always measured from the
        /// rest position and never from a spot reached mid-animation.
        /// </summary>
        private Vector2 originalAnchoredPos; // Original anchored position of BetNumber
        /// <summary>
        /// Only one label tween is kept at a time, so a new raise or lower can stop the previous
        /// one before it starts.
        /// </summary>
        private Tween currentTween; // Variable to track the last tween

        // Define the number arrays
        private readonly int[] rightTableNumbers = new int[]
        {
            100, 110, 166, 112, 113, 114, 115, 116, 117, 118, 119,
            200, 229, 220, 122, 277, 133, 224, 144, 226, 155, 228,
            300, 266, 177, 330, 188, 233, 199, 244, 227, 255, 337, 338, 339,
            448, 223, 288, 225, 299, 335, 336, 355, 400,
            366, 466, 377, 440, 388, 334, 344, 499, 445, 446, 447, 556, 449, 477,
            559, 488, 399, 660, 599, 455, 500, 600, 557, 558, 577, 550, 588, 688,
            779, 699, 799, 880, 566, 800, 667, 668, 669, 778, 788, 770, 889, 899,
            700, 990, 900, 677, 777, 444, 111, 888, 555, 222, 999, 666, 333, 0
        };

        /// <summary>
        /// Looked up by index in SetSpecialSerialNumberLeft. The position of each value in this
        /// array also sets the label colour, in rows of ten.
        /// </summary>
        private readonly int[] leftTableNumbers = new int[]
        {
            128, 129, 120, 130, 140, 123, 124, 125, 126, 127,
            137, 138, 139, 149, 159, 150, 160, 134, 135, 136,
            146, 147, 148, 158, 168, 169, 179, 170, 180, 145,
            236, 156, 157, 167, 230, 178, 250, 189, 234, 190,
            245, 237, 238, 239, 249, 240, 269, 260, 270, 235,
            290, 246, 247, 248, 258, 259, 278, 279, 289, 280,
            380, 345, 256, 257, 267, 268, 340, 350, 360, 370,
            470, 390, 346, 347, 348, 349, 359, 369, 379, 389,
            489, 480, 490, 356, 357, 358, 368, 378, 450, 460,
            560, 570, 580, 590, 456, 367, 458, 459, 469, 479,
            579, 589, 670, 680, 690, 457, 467, 468, 478, 569,
            678, 679, 689, 789, 780, 790, 890, 567, 568, 578
        };

        /// <summary>
        /// Choose whether the SetSpecialSerialNumber methods use the lookup tables or just print
        /// the raw index.
        /// </summary>
        public bool isLeftTable;

        public bool isRightTable;


        /// <summary>
        /// Hides the highlight and wires the button to place one bet per click; the false argument
        /// keeps the bet sound on.
        /// </summary>
        private void Awake()
        {
            BetHighLight.SetActive(false);
            BetButton.onClick.AddListener(() => OnBetButtonClicked(false));
            originalAnchoredPos = BetNumber.anchoredPosition;
        }

        /// <summary>
        /// Turns the highlight back on when the object is re-enabled while it still holds a stake.
        /// </summary>
        private void OnEnable()
        {
            BetHighLight.SetActive(false);

            if (betAmount > 0)
            {
                BetHighLight.SetActive(true);
            }
            else
            {
                BetHighLight.SetActive(false);
            }
        }

        /// <summary>
        /// Clears the leftover round visuals first through UIManager, then places the bet. The OK
        /// glow is lit only if some stake now exists on any position, so a refused bet leaves it
        /// unchanged.
        /// </summary>
        public void OnBetButtonClicked(bool isAll = false)
        {
            UIManager.Instance.DeActiveReBet();
            UIManager.Instance.StopBetWinGlow();
            UIManager.Instance.spineTripleFunController.DisableCenterAnim();
            UIManager.Instance.ClearRoulleteValue();

            AddBet(isAll);
            if (BetManager.Instance.GetTotalBetAmount() > 0)
            {
                UIManager.Instance.GlowBetOk(true);
            }
        }

        /// <summary>
        /// Starts repeated betting only while the button is interactable, so a disabled position
        /// never begins a hold.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (BetButton.interactable)
            {
                isHolding = true;
                holdCoroutine = StartCoroutine(HoldBetCoroutine());
            }

        }
        public void OnPointerUp(PointerEventData eventData)
        {
            isHolding = false;
            if (holdCoroutine != null)
                StopCoroutine(holdCoroutine);
        }
        /// <summary>
        /// Waits 0.15 s, then adds one chip every 0.2 s until the pointer is released or the button
        /// is disabled. A press released before 0.15 s adds nothing here; that single bet comes
        /// through the click listener.
        /// </summary>
        IEnumerator HoldBetCoroutine()
        {
            yield return new WaitForSeconds(0.15f);
            while (isHolding)
            {
                if (!BetButton.interactable)
                {
                    yield break;
                };
                AddBet();
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Refuses the bet when coins are below the chip value, or when the new total would pass
        /// BetManager.betLimit. With the default limit of 5000, a stake of 4900 plus a chip of 100
        /// gives exactly 5000 and is allowed, but a chip of 200 is blocked.
        /// </summary>
        private void AddBet(bool isAll = false)
        {
            if (PlayerData.Instance.GetTotalCoins() < BetManager.Instance.currentBetAmount)
            {
                Debug.Log("Not enough coins!");
                UIManager.Instance.ShowNotEnoughCoins();
                return;
            }

            // Check if this bet would exceed the limit
            if (BetManager.Instance.WouldExceedBetLimit(betAmount, BetManager.Instance.currentBetAmount))
            {
                Debug.Log($"Bet limit exceeded! Maximum per bet: {BetManager.Instance.betLimit}.");
                UIManager.Instance.ShowMaxBetReached();
                return;
            }

            // A chip value of zero or below passes both checks above but places nothing. When
            // isAll is true, only the sound is skipped.
            if (0 < BetManager.Instance.currentBetAmount)
            {
                if (!isAll)
                {
                    SoundManager.Instance.PlayBetSound();
                }
                // Records the chip in the manager's list, takes the coins and raises this
                // position's own total by the same amount, so the list entry and betAmount stay
                // equal.
                BetManager.Instance.AddBets(this, BetManager.Instance.currentBetAmount);
                PlayerData.Instance.SubtractCoins(BetManager.Instance.currentBetAmount);
                betAmount += BetManager.Instance.currentBetAmount;
                SetCurrentBetAmountOnChips();
                BetManager.Instance.SetLastSelectedBet(this);

            }
        }
        /// <summary>
        /// Redraws this position and then the UI's overall bet total.
        /// </summary>
        public void SetCurrentBetAmountOnChips()
        {
            RefreshVisualState();
            UIManager.Instance.SetTotalBetPlacedValue();
        }

        /// <summary>
        /// Shows the real stake rather than a hover preview. The exact comparison with 0 only
        /// matches when the stake has been brought back to zero.
        /// </summary>
        public void RefreshVisualState()
        {
            if (betAmount == 0)
            {
                totalBetPlaced.text = "";
                BetHighLight.SetActive(false);
                ResetBetNumberPosition();
                return;
            }

            totalBetPlaced.text = betAmount.ToString();
            BetHighLight.SetActive(true);
            MoveBetNumber();
        }

        /// <summary>
        /// Takes the amount off this position's stake and optionally passes it to
        /// PlayerData.AddCoins. A negative amount raises the stake instead, which is how DoubleBet
        /// adds to it.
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

        /// <summary>
        /// Killing the running tween without completing it lets the new tween start from wherever
        /// the label currently is, so rapid hover changes don't snap it.
        /// </summary>
        public void MoveBetNumber()
        {
            // Kill the previous tween if it is active
            if (currentTween != null && currentTween.IsActive())
            {
                currentTween.Kill(false); // Kill the previous tween immediately
            }


            // Calculate the target position
            Vector2 targetAnchoredPos = originalAnchoredPos + new Vector2(0, moveDistance);

            // Tween to the new position
            currentTween = BetNumber.DOAnchorPos(targetAnchoredPos, moveDuration).SetEase(Ease.OutQuad);
        }

        /// <summary>
        /// Same kill rule as MoveBetNumber, but eases the label back to the rest position.
        /// </summary>
        public void ResetBetNumberPosition()
        {
            // Kill the previous tween if it is active
            if (currentTween != null && currentTween.IsActive())
            {
                currentTween.Kill(false); // Kill the previous tween immediately
            }

            // Tween back to the original position
            currentTween = BetNumber.DOAnchorPos(originalAnchoredPos, moveDuration).SetEase(Ease.InQuad);
        }
        /// <summary>
        /// Indexes up to 99 get two digits; larger ones drop 100 and get three. For example, 7
        /// gives "07", 100 gives "000" and 123 gives "023". The same text becomes the GameObject
        /// name after "Bet_".
        /// </summary>
        public void SetSerialNumber(int index)
        {
            TextMeshProUGUI textMesh = BetNumber.GetComponent<TextMeshProUGUI>();
            string num;
            if (index <= 99)
            {
                num = index.ToString("D2");
            }
            else
            {
                num = (index - 100).ToString("D3");
            }

            if (textMesh != null)
            {
                textMesh.text = num;
            }

            gameObject.name = "Bet_" + num;
        }

        /// <summary>
        /// On a left-table position, the index picks the number from leftTableNumbers. An index
        /// past the end of the array changes nothing.
        /// </summary>
        public void SetSpecialSerialNumberLeft(int index)
        {
            TextMeshProUGUI textMesh = BetNumber.GetComponent<TextMeshProUGUI>();

            if (isLeftTable)
            {
                if (index < leftTableNumbers.Length)
                {
                    int tableNumber = leftTableNumbers[index];
                    textMesh.text = tableNumber.ToString(); // Assume 3-digit
                    gameObject.name = $"Bet_{tableNumber}";

                    // Based on table's chart color pattern
                    int row = index / 10;
                    int col = index % 10;
                    bool isWhite;

                    // Checkerboard colouring: index 13 gives row 1 and column 3, an odd row with
                    // an odd column, so the label is white. Index 0 gives black.
                    if (row % 2 == 0)
                        isWhite = (col % 2 == 0);
                    else
                        isWhite = (col % 2 != 0);

                    textMesh.color = isWhite ? Color.white : Color.black;
                }
            }
            else
            {
                textMesh.text = index.ToString();
                gameObject.name = $"Bet_{index}";
            }
        }



        /// <summary>
        /// Same scheme as the left table, but the values are padded to three digits and the
        /// checkerboard is inverted: index 0 gives black on the left and here gives row 0, column
        /// 0, which is also black, while index 1 is white.
        /// </summary>
        public void SetSpecialSerialNumberRight(int index)
        {
            TextMeshProUGUI textMesh = BetNumber.GetComponent<TextMeshProUGUI>();

            if (isRightTable)
            {
                if (index < rightTableNumbers.Length)
                {
                    int tableNumber = rightTableNumbers[index];
                    textMesh.text = tableNumber.ToString("D3");
                    gameObject.name = $"Bet_{tableNumber:D3}";

                    int row = index / 10;
                    int col = index % 10;
                    bool isWhite;

                    if (row % 2 == 0)
                        isWhite = (col % 2 != 0);
                    else
                        isWhite = (col % 2 == 0);

                    textMesh.color = isWhite ? Color.white : Color.black;
                }
            }
            else
            {
                textMesh.text = index.ToString();
                gameObject.name = $"Bet_{index}";
            }
        }


        /// <summary>
        /// Shows no preview when the coins don't cover one chip.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (PlayerData.Instance.GetTotalCoins() < BetManager.Instance.currentBetAmount)
            {
                Debug.Log("Not enough coins22");
                return;
            }

            if (BetButton.interactable)
            {
                // The preview is the stake plus one chip, or just the current stake if adding the
                // chip would pass the limit.
                totalBetPlaced.text = BetManager.Instance.GetHoverPreviewAmount(betAmount).ToString();
                BetHighLight.SetActive(true);
                MoveBetNumber();
            }
        }

        /// <summary>
        /// While a hold is running, the label keeps showing the totals that the repeated bets
        /// write.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!isHolding)
            {
                RefreshVisualState();
            }
        }

        /// <summary>
        /// A right-click removes the stake; left clicks are handled by the button listener.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Check for right-click
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                ClearBetAmount();
            }
        }

        /// <summary>
        /// Refunds the full stake, removes every playerBets entry that points at this position and
        /// sets the stake to zero. It then redraws this position and the arrow highlights. Nothing
        /// happens when there is no stake.
        /// </summary>
        private void ClearBetAmount()
        {
            if (betAmount > 0)
            {
                PlayerData.Instance.AddCoins(betAmount);

                // Remove from playerBets list
                BetManager.Instance.playerBets.RemoveAll(b => b.bet == this);
                betAmount = 0;
                SetCurrentBetAmountOnChips();
                ArrowBets.RefreshAllHighlights();

                // Turns the OK glow off once the remaining total is 1 or less.
                if (BetManager.Instance.GetTotalBetAmount() <= 1)
                {
                    UIManager.Instance.GlowBetOk(false);
                }
                
                SoundManager.Instance.PlayButtonClickSound();
                
                Debug.Log($"Cleared bet for {gameObject.name}. Total remaining bets: {BetManager.Instance.GetTotalBetAmount()}");
            }
        }
    }
}
