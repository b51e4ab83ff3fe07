/*
 * Keeps the round's bets in one shared singleton: the chosen chip value, the per-position stakes
 * in playerBets, a snapshot taken at submission and a copy kept for rebetting. BetAmount positions
 * add to playerBets through AddBets, and the clear, cancel, rebet and double operations change
 * both the list and each position's betAmount, refunding or charging PlayerData as needed.
 * Submission copies playerBets, sends it through ApiHandler.CreateBet as draw entries keyed by
 * GameObject name, and saves it for Rebet. It also tracks which chip glow is lit and which
 * position was last bet on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlleLio
{
    public class BetManager : MonoBehaviour
    {
        /// <summary>
        /// The first instance to wake up keeps this reference; any later one destroys its own
        /// GameObject in Awake.
        /// </summary>
        public static BetManager Instance { get; private set; }
        /// <summary>
        /// The value one click adds to a position. It starts at 1 in Awake and is replaced through
        /// SetCurrentBet.
        /// </summary>
        public float currentBetAmount; // Stores the current chip value

        /// <summary>
        /// Current round: AddBets merges by position, so each BetAmount has one entry while bets
        /// are placed through it.
        /// </summary>
        public List<BetData> playerBets = new List<BetData>();

        /// <summary>
        /// Filled only during AddPlayerPrevBet or CheckPlayerPlacedBets. CheckPlayerPlacedBets
        /// copies it into playerRebetsBets and then clears it.
        /// </summary>
        public List<BetData> playerPlacedBets = new List<BetData>();

        /// <summary>
        /// Last submitted round, stored as separate BetData copies so that clearing the live lists
        /// does not change it.
        /// </summary>
        public List<BetData> playerRebetsBets = new List<BetData>();

          [Header("Bet Limit")]
          [Tooltip("Maximum total amount that can be placed on a single bet position")]
          public float betLimit = 5000f;

        GameObject lastSelectedButton;

        private BetAmount lastSelectedBet;

        public GameObject DefaultLastSelectedGlow;

        private GameObject lastSelectedGlow;


        private void Awake()
        {
            if (Instance == null) Instance = this;
            else
            {
                Destroy(gameObject);
                return;

            }
            // Skipped by a duplicate instance because of the return above.
            currentBetAmount = 1;
            lastSelectedGlow = DefaultLastSelectedGlow;


        }

        public void SetCurrentBet(float value)
        {

            SoundManager.Instance.PlayButtonClickSound();
            currentBetAmount = value;
        }

        /// <summary>
        /// The limit is exclusive only of going over: 4000 plus 1000 with a limit of 5000 gives
        /// false, while 4000 plus 1001 gives true.
        /// </summary>
        public bool WouldExceedBetLimit(float currentAmount, float amountToAdd)
        {
            return currentAmount + amountToAdd > betLimit;
        }

        /// <summary>
        /// For example, with a chip of 100: a stake of 300 previews 400, while a stake of 4950
        /// stays at 4950 because 5050 is over the default limit.
        /// </summary>
        public float GetHoverPreviewAmount(float currentAmount)
        {
            if (currentBetAmount <= 0f || WouldExceedBetLimit(currentAmount, currentBetAmount))
            {
                return currentAmount;
            }

            return currentAmount + currentBetAmount;
        }


        /// <summary>
        /// Adds to the existing entry for this position, or creates one. It only changes the list;
        /// callers update coins and betAmount.
        /// </summary>
        public void AddBets(BetAmount bet, float betAmount)
        {
            // Check if this BetAmount already exists in our list
            BetData existingBet = playerBets.Find(b => b.bet == bet);

            if (existingBet != null)
            {
                // If it already exists, just increase the bet amount
                existingBet.amount += betAmount;
            }
            else
            {
                // Otherwise, create a new BetData and add it
                BetData newBet = new BetData
                {
                    bet = bet,
                    amount = betAmount // Start with current total bet
                };
                playerBets.Add(newBet);
            }
        }


        /// <summary>
        /// Switches the lit chip glow: the previous one is turned off unless it is the same object,
        /// and lastSelectedGlow starts as DefaultLastSelectedGlow.
        /// </summary>
        public void SetBetGlow(GameObject glow)
        {
            if (lastSelectedGlow != null && lastSelectedGlow != glow)
            {
                ResetButton(lastSelectedGlow); // Reset the previous button
            }

            // Apply glow to the new button
            ApplyGlow(glow);

            // Update the last selected button
            lastSelectedGlow = glow;

        }

        /// <summary>
        /// Only objects named Glow_1 through Glow_8 are deactivated; any other name is left as it
        /// is. ApplyGlow below uses the same name set to activate.
        /// </summary>
        private void ResetButton(GameObject glow)
        {
            switch (glow.name)
            {
                case "Glow_1":
                    glow.SetActive(false);
                    break;
                case "Glow_2":
                    glow.SetActive(false);
                    break;
                case "Glow_3":
                    glow.SetActive(false);
                    break;
                case "Glow_4":
                    glow.SetActive(false);
                    break;
                case "Glow_5":
                    glow.SetActive(false);
                    break;
                case "Glow_6":
                    glow.SetActive(false);
                    break;
                case "Glow_7":
                    glow.SetActive(false);
                    break;
                case "Glow_8":
                    glow.SetActive(false);
                    break;
            }
        }

        private void ApplyGlow(GameObject glow)
        {
            switch (glow.name)
            {
                case "Glow_1":
                    glow.SetActive(true);
                    break;
                case "Glow_2":
                    glow.SetActive(true);
                    break;
                case "Glow_3":
                    glow.SetActive(true);
                    break;
                case "Glow_4":
                    glow.SetActive(true);
                    break;
                case "Glow_5":
                    glow.SetActive(true);
                    break;
                case "Glow_6":
                    glow.SetActive(true);
                    break;
                case "Glow_7":
                    glow.SetActive(true);
                    break;
                case "Glow_8":
                    glow.SetActive(true);
                    break;
            }

        }
        /// <summary>
        /// Each position's stake goes down by its own entry, refunding the coins. Since there is
        /// one entry per position holding the full stake, stakes end at zero before the list is
        /// emptied.
        /// </summary>
        public void ClearAllBetAndReturnCoins()
        {
            for (int i = 0; i < playerBets.Count; i++)
            {
                BetData entry = playerBets[i];

                entry.bet.BackBetAmount(entry.amount, true);
                
            }
            playerBets.Clear();
            UIManager.Instance.SetTotalBetPlacedValue();
            ArrowBets.RefreshAllHighlights();
        }

        /// <summary>
        /// Same as the method above, but the coins are not given back; used after a submitted bet
        /// has been handed to the printer.
        /// </summary>
        public void ClearPlayerBetsAndNoReturnCoins()
        {
            for (int i = 0; i < playerBets.Count; i++)
            {
                BetData entry = playerBets[i];

                entry.bet.BackBetAmount(entry.amount, false);

            }
            playerBets.Clear();

            UIManager.Instance.SetTotalBetPlacedValue();
            ArrowBets.RefreshAllHighlights();
        }

        /// <summary>
        /// The button is disabled before any check, so it stays off even when the rebet is refused.
        /// </summary>
        public void Rebet()
        {
            UIManager.Instance.m_RebetButton.interactable = false;

            if (playerRebetsBets.Count == 0)
            {
                Debug.LogWarning("No previous bets found for rebetting!");
                return;
            }

            // Calculate total rebet amount and validate each bet against the limit
            float totalRebetAmount = 0;
            // Every position and the total cost are validated before anything changes, so a
            // refused rebet leaves no partial stakes.
            foreach (BetData previousBet in playerRebetsBets)
            {
                // Check if the rebet amount would exceed the limit for this bet position
                if (previousBet.bet != null && WouldExceedBetLimit(previousBet.bet.betAmount, previousBet.amount))
                {
                    Debug.Log($"Rebet blocked: {previousBet.bet.name} would exceed the bet limit of {betLimit}!");
                    UIManager.Instance.ShowMaxBetReached();
                    return;
                }
                totalRebetAmount += previousBet.amount;
            }

            // Check if player has enough coins
            if (PlayerData.Instance.GetTotalCoins() < totalRebetAmount)
            {
                Debug.Log("Not enough coins to rebet!");
                UIManager.Instance.ShowNotEnoughCoins();
                return;
            }

            // Restore the previous bets
            foreach (BetData previousBet in playerRebetsBets)
            {
                // Add the bet to the playerBets list, merged through AddBets, so a position already
                // staked keeps one entry and DoubleBet checks its whole stake against the limit.
                AddBets(previousBet.bet, previousBet.amount);

                // Subtract the bet amount from player's coins
                PlayerData.Instance.SubtractCoins(previousBet.amount);

                // Update the bet amount visually
                previousBet.bet.betAmount += previousBet.amount;
                previousBet.bet.SetCurrentBetAmountOnChips();
            }
            ArrowBets.RefreshAllHighlights();
            Debug.Log("Rebet successful!");
        }

        /// <summary>
        /// Copies the submitted snapshot into new BetData objects, replacing any earlier rebet set.
        /// </summary>
        public void StoreRebet()
        {
            playerRebetsBets.Clear();
            foreach (BetData betData in playerPlacedBets)
            {
                // Create a completely new BetData instance
                BetData storedBet = new BetData();
                storedBet.bet = betData.bet;
                storedBet.amount = betData.amount;

                playerRebetsBets.Add(storedBet);
            }
        }


        /// <summary>
        /// Each entry's amount is added again to its position: 2000 becomes 4000, while 3000 would
        /// be 6000 and is blocked. All positions and the coins are checked first, so nothing doubles
        /// unless every position fits and the coins cover the stakes once more.
        /// </summary>
        public void DoubleBet()
        {
            if (playerBets.Count == 0)
                return;

            List<BetData> extraBets = new List<BetData>();

            // First check if ANY bet would exceed the limit
            foreach (BetData entry in playerBets)
            {
                // The check uses the position's current stake plus its entry amount, which for a
                // merged entry is that stake doubled.
                if (WouldExceedBetLimit(entry.bet.betAmount, entry.amount))
                {
                    Debug.Log($"Double bet blocked: {entry.bet.name} would exceed the bet limit of {betLimit}!");
                    UIManager.Instance.ShowMaxBetReached();
                    return;
                }

                BetData extraBet = new BetData();
                extraBet.bet = entry.bet;
                extraBet.amount = entry.amount;

                extraBets.Add(extraBet);
            }

            // Check if player has enough coins
            if (PlayerData.Instance.GetTotalCoins() < GetTotalBetAmount())
            {
                // GetTotalBetAmount equals the extra cost of doubling, because every position gets
                // its own amount again.
                Debug.Log("Not enough coins to double!");
                UIManager.Instance.ShowNotEnoughCoins();
                return;
            }

            // Now proceed with the double bet since we know nothing exceeds the limit
            foreach (var extra in extraBets)
            {
                // Passing a negated amount raises the position's stake by the entry amount, and
                // the merge then doubles the list entry to match.
                extra.bet.BackBetAmount((-extra.amount), true);
                AddBets(extra.bet, extra.amount);
            }
            UIManager.Instance.SetTotalBetPlacedValue();
        }

        /// <summary>
        /// Sums playerBets entries, so refunded or cleared positions no longer count.
        /// </summary>
        public float GetTotalBetAmount()
        {
            float totalBetAmount = 0;
            foreach (BetData betData in playerBets)
            {
                totalBetAmount += betData.amount;
            }
            return totalBetAmount;
        }

        public string TotalBetToString()
        {
            return GetTotalBetAmount().ToString();
        }

        /// <summary>
        /// Snapshot of the live bets without submitting them.
        /// </summary>
        public void AddPlayerPrevBet()
        {
            playerPlacedBets.Clear();

            foreach (BetData betData in playerBets)
            {
                BetData storedBet = new BetData();
                storedBet.bet = betData.bet;
                storedBet.amount = betData.amount; // Only store the latest amount for each BetAmount


                playerPlacedBets.Add(storedBet);
            }
        }

        /// <summary>
        /// Submits the round: the snapshot is taken and the draw list is built in one pass, then
        /// the snapshot is saved for Rebet before it is cleared.
        /// </summary>
        public void CheckPlayerPlacedBets()
        {
            playerPlacedBets.Clear();

            List<ApiHandler.SimpleDraw> simpleDrawList = new List<ApiHandler.SimpleDraw>();


            foreach (BetData betData in playerBets)
            {
                BetData storedBet = new BetData();
                // Drops the first four characters, the "Bet_" prefix from the SetSerialNumber
                // methods, so a position named "Bet_023" sends drawno "023".
                var name = betData.bet.name.Substring(4);
                storedBet.bet = betData.bet;
                storedBet.amount = betData.amount; // Only store the latest amount for each BetAmount

                playerPlacedBets.Add(storedBet);
                // Amounts are cast to int for both qty and drawtotal, so any fractional part is
                // dropped.
                simpleDrawList.Add(new ApiHandler.SimpleDraw { drawno = name, qty = (int)betData.amount, drawtotal = (int)betData.amount });

            }

            ApiHandler.Instance.CreateBet(TotalBetToString(), simpleDrawList);

            // Must run before the clear below, since it reads playerPlacedBets.
            StoreRebet();
            playerPlacedBets.Clear();

            // Without a printer, the stakes stay on the table after submission.
            if (ApiHandler.Instance.isPrinterEnabled)
            {
                ClearPlayerBetsAndNoReturnCoins();
            }
        }

        /// <summary>
        /// Restores a stake without charging coins: the entry is merged and the position's total is
        /// raised to match.
        /// </summary>
        public void SetPreviousBetData(BetAmount chip, float amount)
        {
            if (chip == null)
            {
                Debug.LogWarning("⚠️ SetPreviousBetData: chip is null.");
                return;
            }

            AddBets(chip, amount);

            chip.betAmount += amount;
            chip.SetCurrentBetAmountOnChips();
        }


        public void SetLastSelectedBet(BetAmount bet)
        {
            lastSelectedBet = bet;
        }
        /// <summary>
        /// Refunds and removes every stake on the position last bet on, and then forgets it, so a
        /// second call does nothing until another bet is placed.
        /// </summary>
        public void CancelSpecificBet()
        {
            if (lastSelectedBet != null)
            {
                // Return only this bet's amount
                lastSelectedBet.BackBetAmount(lastSelectedBet.betAmount, true);

                // Reset this BetAmount's value
                lastSelectedBet.betAmount = 0;
                // BackBetAmount has already brought the stake to zero; this redraws the position.
                lastSelectedBet.SetCurrentBetAmountOnChips();

                // Remove from playerBets list
                playerBets.RemoveAll(b => b.bet == lastSelectedBet);

                // Reset reference
                lastSelectedBet = null;

                // Optionally update UI
                UIManager.Instance.SetTotalBetPlacedValue();
                ArrowBets.RefreshAllHighlights();
            }
        }
        /// <summary>
        /// Only logs the value it is given.
        /// </summary>
        public void CheckWin(float winValue)
        {
            print("Checkiing Win Value: " + winValue.ToString());
        }
    }

    /// <summary>
    /// One stake, pairing a position with an amount. Instances are created fresh when copied, so
    /// the lists never share entries.
    /// </summary>
    [System.Serializable]
    public class BetData
    {
        public BetAmount bet;
        public float amount;
    }
}
