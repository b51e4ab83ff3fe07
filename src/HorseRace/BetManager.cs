/*
 * Keeps the player's stakes for one betting round as BetData entries in playerBets. Stakes are
 * placed by AddBets, by card or colour groups through PlaceGroupBet, by repeating the last round
 * in Rebet, by DoubleBet and by PlaceRandomBets. Each of the last four checks betLimit against
 * every affected position and then the player's coins before changing anything, and charges coins
 * only for positions that are not special. CheckPlayerPlacedBets turns the stakes into draw
 * entries for ApiHandler.CreateBet and takes a snapshot for Rebet. The clear methods hand each
 * stake back to its BetAmount and empty the list.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace HorseRace
{
    // Data structure to track player bets
    [System.Serializable]
    public class BetData
    {
        /// <summary>
        /// Position the stake sits on; the group lists further down only ever read this field.
        /// </summary>
        public BetAmount bet;
        /// <summary>
        /// Stake on that position, which grows when AddBets or PlaceGroupBet merge more onto an
        /// existing entry.
        /// </summary>
        public float amount;
    }

    public class BetManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; any later copy destroys its own GameObject.
        /// </summary>
        public static BetManager Instance { get; private set; }


        /// <summary>
        /// Compared with a position's betAmount plus the stake being added; see
        /// WouldExceedBetLimit.
        /// </summary>
        [Header("Bet Limit")]
        [Tooltip("Maximum total amount that can be placed on a single bet position")]
        public float betLimit = 5000f;


        /// <summary>
        /// AddBets, PlaceGroupBet and Rebet merge stakes into one entry per position.
        /// RebuildPreviousBets appends new entries, so a position can appear more than once.
        /// </summary>
        public List<BetData> playerBets = new List<BetData>();
        /// <summary>
        /// Filled by AddPlayerPrevBet, and by CheckPlayerPlacedBets with only the entries it sends,
        /// which it then clears again after sending.
        /// </summary>
        public List<BetData> playerPlacedBets = new List<BetData>();
        /// <summary>
        /// Snapshot taken by StoreRebet when bets are sent, and replayed by Rebet in a later round.
        /// </summary>
        public List<BetData> playerRebetsBets = new List<BetData>();

        /// <summary>
        /// Each group is filled in the inspector and used by one handler in the All Bets region;
        /// the amount field of these entries is not read.
        /// </summary>
        [Header("All Special Bets")]
        public List<BetData> allBottom1 = new List<BetData>();
        public List<BetData> allBottom2 = new List<BetData>();
        public List<BetData> allBottom3 = new List<BetData>();
        public List<BetData> allBottom4 = new List<BetData>();
        [Space]
        public List<BetData> allLeft1 = new List<BetData>();
        public List<BetData> allLeft2 = new List<BetData>();
        public List<BetData> allLeft3 = new List<BetData>();
        public List<BetData> allLeft4 = new List<BetData>();
        [Space]
        public List<BetData> allRed = new List<BetData>();
        public List<BetData> allBlack = new List<BetData>();
        public List<BetData> allOdd = new List<BetData>();
        public List<BetData> allEven = new List<BetData>();


        /// <summary>
        /// Stake per position used by PlaceGroupBet and PlaceRandomBets; Awake starts it at 10.
        /// </summary>
        public float currentBetAmount;

        /// <summary>
        /// Button that is currently enlarged and spinning, kept so the next ScaleBetButton call can
        /// reset it.
        /// </summary>
        private GameObject previousBetButton;
        public GameObject currentBetButton;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // A second copy removes itself and returns, so the first copy's stake and button
                // selection stay as they are.
                Destroy(gameObject);
                return;
            }

            // SetCurrentBet plays a click sound, so SoundManager.Instance must already be set, and
            // currentBetButton must be assigned in the inspector for the call below.
            SetCurrentBet(10);
            ScaleBetButton(currentBetButton);
        }

        public void SetCurrentBet(float value)
        {
            SoundManager.Instance.PlayButtonClickSound();
            currentBetAmount = value;
        }

        public bool WouldExceedBetLimit(float currentAmount, float amountToAdd)
        {
            // Strictly greater, so reaching the limit exactly is allowed: with a limit of 5000,
            // 4950 + 50 passes and 4950 + 100 = 5050 is blocked.
            return (currentAmount + amountToAdd) > betLimit;
        }

        public void AddBets(BetAmount bet, float betAmount)
        {
            // Matches by BetAmount reference, so each position has one entry; charging coins and
            // raising the position's betAmount are left to the caller.
            BetData existingBet = playerBets.Find(b => b.bet == bet);
            if (existingBet != null)
            {
                existingBet.amount += betAmount;
            }
            else
            {
                BetData newBet = new BetData { bet = bet, amount = betAmount };
                playerBets.Add(newBet);
            }
        }

        public void ScaleBetButton(GameObject button)
        {
            if (previousBetButton != null && previousBetButton != button)
            {
                // Stops the old button's endless rotation and any running scale before easing it
                // back to normal size.
                previousBetButton.transform.DOKill();
                previousBetButton.transform.DOScale(1f, .2f).SetEase(Ease.InBack);
            }

            button.transform.DOScale(1.1f, .5f).SetEase(Ease.OutBack);
            // Turns 360 degrees every 2 seconds, relative to the current angle. The loop is
            // endless and Incremental, so each turn continues where the last one ended, until
            // DOKill on a later selection.
            button.transform.DORotate(new Vector3(0, 0, 360f), 2, RotateMode.FastBeyond360)
                .SetRelative(true)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Incremental);

            previousBetButton = button;
        }

        public void ClearAllBetAndReturnCoins()
        {
            for (int i = 0; i < playerBets.Count; i++)
            {
                BetData betData = playerBets[i];
                // Special positions pass false, so only ordinary stakes are flagged for return.
                bool shouldReturn = !betData.bet.isSpecialBet;
                betData.bet.BackBetAmount(betData.amount, shouldReturn);
            }

            playerBets.Clear();
        }

        public void ClearPlayerBetsAndNoReturnCoins()
        {
            for (int i = 0; i < playerBets.Count; i++)
            {
                BetData betData = playerBets[i];
                // Every stake is passed with false, whatever its kind. Used after a lost round and
                // after sending in printer mode.
                betData.bet.BackBetAmount(betData.amount, false);
            }

            playerBets.Clear();
        }

        public void Rebet()
        {
            // Disabled before any check, so it stays off even when the rebet is refused below.
            UIManager.Instance.m_RebetButton.interactable = false;

            if (playerRebetsBets.Count == 0)
            {
                Debug.LogWarning("No previous bets found for rebetting!");
                return;
            }

            // Pre-check: Would rebet exceed any bet limits?
            foreach (BetData betData in playerRebetsBets)
            {
                // Each stored entry is checked against its position's current stake, so nothing is
                // placed if any one position would pass the limit.
                if (betData.bet != null && WouldExceedBetLimit(betData.bet.betAmount, betData.amount))
                {
                    Debug.Log($"Rebet blocked: {betData.bet.name} would exceed the bet limit of {betLimit}!");
                    return;
                }
            }

            float totalRebetAmount = 0f;

            foreach (BetData betData in playerRebetsBets)
            {
                // The total includes special positions, while the placing loop below charges coins
                // only for the non-special ones.
                totalRebetAmount += betData.amount;
            }

            if (PlayerData.Instance.GetTotalCoins() < totalRebetAmount)
            {
                Debug.Log("Not enough coins to rebet!");

                UIManager.Instance.ShowNotEnoughCoins();
                return;
            }

            // All checks passed — place the rebet
            foreach (BetData betData in playerRebetsBets)
            {
                // Merged through AddBets, so a position already staked keeps one entry and
                // DoubleBet checks its whole stake against the limit.
                AddBets(betData.bet, betData.amount);

                if (!betData.bet.isSpecialBet)
                {
                    PlayerData.Instance.SubtractCoins(betData.amount);
                }
                // The position's own running stake and its chip display are updated alongside
                // playerBets.
                betData.bet.betAmount += betData.amount;
                betData.bet.SetCurrentBetAmountOnChips();
            }

            Debug.Log("Rebet successful!");
        }

        public void AddPlayerPrevBet()
        {
            // The copies share the BetAmount references but hold their own amount, so later merges
            // in playerBets do not change them.
            playerPlacedBets.Clear();

            foreach (BetData betData in playerBets)
            {
                BetData newBetData = new BetData
                {
                    bet = betData.bet,
                    amount = betData.amount
                };

                // Add the new bet data to the playerPlacedBets list
                playerPlacedBets.Add(newBetData);
            }
        }

        public void StoreRebet()
        {
            // Called from CheckPlayerPlacedBets with all of playerBets, including names that
            // method skips.
            playerRebetsBets.Clear();
            foreach (BetData betData in playerBets)
            {
                BetData newBetData = new BetData { bet = betData.bet, amount = betData.amount };
                playerRebetsBets.Add(newBetData);
            }
        }

        /// <summary>
        /// Each position grows by the stake it currently has in playerBets. For example, 50 on a
        /// position needs betAmount + 50 to stay within the limit, and ends with 100 in playerBets.
        /// The coins must cover the stakes once more, special positions aside.
        /// </summary>
        public void DoubleBet()
        {
            if (playerBets.Count == 0)
                return;

            // Pre-check: Would doubling exceed any bet limits?
            List<BetData> betsToDouble = new List<BetData>();
            // Amounts are copied while checking, so the apply loop below adds exactly the stakes
            // that were checked.
            foreach (BetData betData in playerBets)
            {
                if (WouldExceedBetLimit(betData.bet.betAmount, betData.amount))
                {
                    Debug.Log($"Double bet blocked: {betData.bet.name} would exceed the bet limit of {betLimit}!");
                    return;
                }
                betsToDouble.Add(new BetData { bet = betData.bet, amount = betData.amount });
            }

            // Compares the coins with the current non-special total, which is the extra cost of
            // doubling; special stakes are not counted.
            if (PlayerData.Instance.GetTotalCoins() < GetTotalBetAmount())
            {
                Debug.Log("Not enough coins to double!");
                UIManager.Instance.ShowNotEnoughCoins();
                return;
            }

            // All checks passed — apply doubled bets
            foreach (BetData betData in betsToDouble)
            {
                // The stake is passed as a negative amount, with the return flag set only for
                // non-special positions, before AddBets doubles the playerBets entry.
                betData.bet.BackBetAmount(-betData.amount, !betData.bet.isSpecialBet);
                AddBets(betData.bet, betData.amount);
            }

            UIManager.Instance.SetTotalBetPlacedValue();
        }

        public float GetTotalBetAmount()
        {
            float totalAmount = 0f;

            foreach (BetData betData in playerBets)
            {
                // Special positions are left out, so the total matches what the placing methods
                // charge in coins.
                if (!betData.bet.isSpecialBet)
                {
                    totalAmount += betData.amount;
                }
            }
            return totalAmount;
        }
        public string TotalBetToString()
        {
            return GetTotalBetAmount().ToString();
        }

        public void CheckPlayerPlacedBets()
        {
            playerPlacedBets.Clear();
            List<ApiHandler.SimpleDraw> simpleDraws = new List<ApiHandler.SimpleDraw>();

            // Define HashSet of bet names to ignore
            HashSet<string> ignoreNames = new HashSet<string>
            {
                "AllAceBet", "AllHeartBet", "AllSpadeBet", "AllDiamondBet",
                "AllClubsBet", "AllJacksBet", "AllQueensBet", "AllKingsBet"
            };

            float totalAmountPlaced = 0f;

            foreach (BetData betData in playerBets)
            {
                // Group positions named in ignoreNames are not sent. Every other name must have
                // the form prefix_drawNumber.
                string betName = betData.bet.name;

                // Ignore names present in HashSet
                if (ignoreNames.Contains(betName)) continue;

                // The name must split into exactly two parts. A name such as Pos_12 sends draw
                // number 12, while a name with two underscores is logged and skipped.
                string[] nameParts = betName.Split('_');
                if (nameParts.Length != 2)
                {
                    Debug.LogWarning("Invalid bet name format: " + betName);
                    continue;
                }

                string drawNo = nameParts[1];

                BetData newBetData = new BetData
                {
                    bet = betData.bet,
                    amount = betData.amount
                };

                playerPlacedBets.Add(newBetData);

                // Add draw entry for API
                simpleDraws.Add(new ApiHandler.SimpleDraw
                {
                    drawno = drawNo,
                    drawqty = 1,
                    drawtotal = betData.amount,
                    label = betData.amount.ToString()
                });

                // Only sent entries are summed, so the total matches the draw list passed to
                // CreateBet.
                totalAmountPlaced += betData.amount;
            }

            ApiHandler.Instance.CreateBet(totalAmountPlaced.ToString(), simpleDraws);

            // The rebet snapshot copies all of playerBets, including names that were ignored or
            // skipped above.
            StoreRebet();
            playerPlacedBets.Clear();
            // In printer mode the stakes are cleared right after sending, with no coins returned;
            // otherwise they stay on the table.
            if (ApiHandler.Instance.isPrinterEnabled)
            {
                ClearPlayerBetsAndNoReturnCoins();
            }
        }

        public void RebuildPreviousBets(List<ApiHandler.PreviousBetData> previousBets)
        {
            // Clear any existing bets and return their coins
            ClearAllBetAndReturnCoins();

            Button[] betableButtons = UIManager.Instance.m_BetableButtons;


            // Each previous entry goes to the first non-special button whose name ends in an
            // underscore plus its draw number; entries with no match are dropped. sumDrawQty
            // becomes the stake directly, so 20 gives an amount of 20, and no coins are
            // subtracted.
            foreach (var betEntry in previousBets)
            {
                string drawNo = betEntry.drawno;
                int drawQty = betEntry.sumDrawQty; // Use the sumDrawQty directly from the API

                // Find a bet button that matches this draw number
                foreach (var betButton in betableButtons)
                {
                    var betAmountComponent = betButton.GetComponent<BetAmount>();
                    if (betAmountComponent != null && !betAmountComponent.isSpecialBet &&
                        betAmountComponent.name.EndsWith("_" + drawNo))
                    {
                        // Calculate bet amount from the sumDrawQty
                        float betAmount = drawQty;

                        // Create the bet
                        BetData newBet = new BetData
                        {
                            bet = betAmountComponent,
                            amount = betAmount
                        };

                        playerBets.Add(newBet);

                        // Update the bet amount on the UI
                        betAmountComponent.betAmount += betAmount;
                        betAmountComponent.SetCurrentBetAmountOnChips();

                        // Found the matching bet
                        break;
                    }
                }
            }

            // Update the UI
            UIManager.Instance.SetTotalBetPlacedValue();
        }

        /// <summary>
        /// Only logs the value.
        /// </summary>
        public void CheckWin(float winValue) { print("Checkiing Win Value: " + winValue.ToString()); }


        #region All Bets
        public void AllHeartButtonsClicked()
        {
            PlaceGroupBet(allBottom1, "All Hearts");
        }

        public void AllClubsButtonsClicked()
        {
            PlaceGroupBet(allBottom2, "All Clubs");
        }

        public void AllDiamondsButtonsClicked()
        {
            PlaceGroupBet(allBottom3, "All Diamonds");
        }

        public void AllSpadesButtonsClicked()
        {
            PlaceGroupBet(allBottom4, "All Spades");
        }

        public void AllJacksButtonsClicked()
        {
            PlaceGroupBet(allLeft1, "All Jacks");
        }

        public void AllQueensButtonsClicked()
        {
            PlaceGroupBet(allLeft2, "All Queens");
        }

        public void AllKingsButtonsClicked()
        {
            PlaceGroupBet(allLeft3, "All Kings");
        }

        public void AllAcesButtonsClicked()
        {
            PlaceGroupBet(allLeft4, "All Aces");
        }

        public void AllRedButtonsClicked()
        {
            PlaceGroupBet(allRed, "All Red");
        }

        public void AllBlackButtonClicked()
        {
            PlaceGroupBet(allBlack, "All Black");
        }

        public void AllOddButtonClicked()
        {
            PlaceGroupBet(allOdd, "All Odd");
        }

        public void AllEvenButtonClicked()
        {
            PlaceGroupBet(allEven, "All Even");
        }

        /// <summary>
        /// Places currentBetAmount on every position in one group, merging into playerBets the same
        /// way AddBets does.
        /// </summary>
        private void PlaceGroupBet(List<BetData> group, string groupName)
        {
            if (group == null || group.Count == 0)
            {
                Debug.LogWarning("No " + groupName + " bets found!");
                return;
            }

            // A zero or negative stake places nothing.
            if (currentBetAmount <= 0)
                return;

            // Pre-check: Would any bet in this group exceed the limit?
            foreach (BetData bet in group)
            {
                if (bet.bet != null && WouldExceedBetLimit(bet.bet.betAmount, currentBetAmount))
                {
                    Debug.Log($"{groupName} bet blocked: {bet.bet.name} would exceed the bet limit of {betLimit}!");
                    return;
                }
            }

            // Counts every entry, null ones included: four members at a stake of 10 need 40 coins,
            // even though special members are not charged below.
            float totalAmount = group.Count * currentBetAmount;

            if (PlayerData.Instance.GetTotalCoins() < totalAmount)
            {
                Debug.Log($"Not enough coins to place {groupName} bet!");
                UIManager.Instance.ShowNotEnoughCoins();
                return;
            }

            // All checks passed — place the bet
            foreach (BetData bet in group)
            {
                // Entries without a position are skipped here, although they were counted in the
                // cost above.
                if (bet.bet == null)
                    continue;

                BetData existing = playerBets.Find(b => b.bet == bet.bet);
                if (existing != null)
                {
                    existing.amount += currentBetAmount;
                }
                else
                {
                    BetData newBet = new BetData { bet = bet.bet, amount = currentBetAmount };
                    playerBets.Add(newBet);
                }

                if (!bet.bet.isSpecialBet)
                {
                    PlayerData.Instance.SubtractCoins(currentBetAmount);
                }
                bet.bet.betAmount += currentBetAmount;
                bet.bet.SetCurrentBetAmountOnChips();
            }

            Debug.Log($"{groupName} bet placed successfully! Current Bet Amount: {currentBetAmount}");
        }
        #endregion

        public void PlaceRandomBets(int numberOfBets)
        {
            if (numberOfBets <= 0)
                return;

            Button[] allButtons = UIManager.Instance.m_BetableButtons;
            List<BetAmount> availableBets = new List<BetAmount>();

            foreach (Button button in allButtons)
            {
                BetAmount betAmount = button.GetComponent<BetAmount>();

                // Candidates are ordinary positions that can still take currentBetAmount within
                // the limit.
                if (betAmount != null && !betAmount.isSpecialBet &&
                    !WouldExceedBetLimit(betAmount.betAmount, currentBetAmount))
                {
                    availableBets.Add(betAmount);
                }
            }

            if (availableBets.Count == 0)
            {
                Debug.LogWarning("No available betting positions found!");
                return;
            }

            // The cost uses the requested count. If fewer positions qualify, GetRandomBets returns
            // fewer: asking for 5 with 3 available checks coins for 5 stakes but places and
            // charges 3.
            float totalBetAmount = numberOfBets * currentBetAmount;

            if (PlayerData.Instance.GetTotalCoins() < totalBetAmount)
            {
                Debug.Log($"Not enough coins to place {numberOfBets} random bets!");

                UIManager.Instance.ShowNotEnoughCoins();
                return;
            }

            List<BetAmount> randomBets = GetRandomBets(availableBets, numberOfBets);

            foreach (BetAmount bet in randomBets)
            {
                AddBets(bet, currentBetAmount);
                // Every chosen position is non-special, so each one is charged.
                PlayerData.Instance.SubtractCoins(currentBetAmount);
                bet.betAmount += currentBetAmount;
                bet.SetCurrentBetAmountOnChips();
            }

            // Update the UI
            UIManager.Instance.SetTotalBetPlacedValue();
            SoundManager.Instance.PlayButtonClickSound();

            Debug.Log($"Placed {numberOfBets} random bets successfully!");
        }

        /// <summary>
        /// Picks up to count distinct positions at random by drawing from a copy and removing each
        /// pick, so the caller's list is left unchanged.
        /// </summary>
        private List<BetAmount> GetRandomBets(List<BetAmount> availableBets, int count)
        {
            List<BetAmount> selectedBets = new List<BetAmount>();
            List<BetAmount> availableCopy = new List<BetAmount>(availableBets);

            // Clamped, so asking for more than are available returns all of them in random order.
            count = Mathf.Min(count, availableCopy.Count);

            for (int i = 0; i < count; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, availableCopy.Count);
                selectedBets.Add(availableCopy[randomIndex]);
                availableCopy.RemoveAt(randomIndex);
            }

            return selectedBets;
        }
    }
}
