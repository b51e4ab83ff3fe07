/*
 * Keeps the player's coin balance in memory and mirrors every change to PlayerPrefs and to the
 * m_Coins label. It can also count the label up when a fetched balance grows. One instance
 * survives scene loads, and any later one destroys its own GameObject in Awake. SetPlayerBalance,
 * AddCoins and SubtractCoins all route through SaveCoins, which writes the balance and refreshes
 * the text. AnimateCoinGain then overwrites that text step by step with values from
 * GenerateDecaySequence, ending on the exact total.
 */
using TMPro;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace HorseRace
{
    public class PlayerData : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it is null until the first PlayerData wakes.
        /// </summary>
        public static PlayerData Instance { get; private set; }

        private const string COIN_KEY = "PlayerCoins";
        /// <summary>
        /// The balance used for every check and display. It starts at 0 and changes only through
        /// the methods below.
        /// </summary>
        private float totalCoins;
        public TextMeshProUGUI m_Coins;

        private Coroutine coinAnimationCoroutine; // To track active coroutine

        private void Awake()
        {
            // A second copy destroys its whole GameObject, taking every other component on it too,
            // and returns before claiming Instance.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void SetPlayerBalance(bool animate = false)
        {
            ApiHandler.Instance.GetUserBalance(delegate (float balance)
            {
                // Only an increase animates. For example, 120 → 80 with animate true still takes
                // the else branch and shows 80.00 at once.
                if (animate && balance > totalCoins)
                {
                    float oldValue = totalCoins;

                    // update persisted data first
                    totalCoins = balance;
                    // SaveCoins also puts the new total on the label, but StartCoroutine runs
                    // AnimateCoinGain up to its first yield within this call, so the first
                    // animation step replaces that text before a frame is drawn.
                    SaveCoins();

                    // stop previous animation if still running
                    if (coinAnimationCoroutine != null)
                        StopCoroutine(coinAnimationCoroutine);

                    coinAnimationCoroutine = StartCoroutine(AnimateCoinGain(oldValue, totalCoins));
                }
                else
                {
                    totalCoins = balance;
                    SaveCoins();
                    UpdateCoinUI();
                }

                print("Player Balance: " + totalCoins);
            });
        }

        private void LoadCoins()
        {
            if (!PlayerPrefs.HasKey(COIN_KEY))
            {
                SaveCoins();
            }

            UpdateCoinUI();
        }

        public void AddCoins(float amount)
        {
            totalCoins += amount;
            SaveCoins();
        }

        public bool SubtractCoins(float amount)
        {
            // An equal amount passes, so the balance can reach exactly 0. With a balance of 15, a
            // request of 20 returns false, leaves 15 and shows the not-enough-coins notice.
            if (totalCoins >= amount)
            {
                totalCoins -= amount;
                SaveCoins();
                return true;
            }
            else
            {
                UIManager.Instance.ShowNotEnoughCoins();
                Debug.Log("Not enough coins!");
                return false;
            }
        }

        private void SaveCoins()
        {
            // Save flushes to disk at once, so every change persists immediately.
            PlayerPrefs.SetFloat(COIN_KEY, totalCoins);
            PlayerPrefs.Save();
            UpdateCoinUI();
        }

        private void UpdateCoinUI()
        {
            if (m_Coins != null)
            {
                // Always two decimals: 1234.5 shows as 1234.50.
                m_Coins.text = totalCoins.ToString("F2");
            }
        }

        public float GetTotalCoins()
        {
            return totalCoins;
        }

        IEnumerator AnimateCoinGain(float fromValue, float toValue)
        {
            int fromInt = Mathf.FloorToInt(fromValue);
            int toInt = Mathf.FloorToInt(toValue);
            // Example: 50.3 → 150.7 gives fromInt 50, toInt 150, decimalPart 0.7 and gain 100.
            // Each step shows 50 + step + 0.7, rising from 50.70 to 150.70.
            float decimalPart = toValue - toInt;

            int gain = toInt - fromInt;
            // A rise within the same whole number, such as 10.2 → 10.8, has gain 0 and only shows
            // the final value.
            if (gain <= 0)
            {
                UpdateCoinUI();
                yield break;
            }

            List<int> sequence = GenerateDecaySequence(gain);
            // Reversed into ascending order starting at 0. For gain 100 that is
            // 0,1,2,3,4,6,9,13,20,30,44,67,100: thirteen steps at 0.08 s, about 1.04 s.
            sequence.Reverse();

            foreach (int step in sequence)
            {
                float displayValue = fromInt + step + decimalPart;
                if (m_Coins != null) m_Coins.text = displayValue.ToString("F2");
                yield return new WaitForSeconds(0.08f);
            }

            // ensure correct final display
            if (m_Coins != null) m_Coins.text = toValue.ToString("F2");
        }



        /// <summary>
        /// Generates a descending integer sequence from startAmount down to 0, with exponential decay.
        /// Example: GenerateDecaySequence(100) → [100,67,44,30,20,13,9,6,4,3,2,1,0]
        /// </summary>
        /// <param name="startAmount">Maximum starting value</param>
        /// <param name="decayFactor">Rate of decrease per step (default 0.6667)</param>
        /// <param name="minValue">Minimum terminating value</param>
        /// <returns>List<int> sequence</returns>
        List<int> GenerateDecaySequence(int startAmount, float decayFactor = 0.6666667f, int minValue = 1)
        {
            List<int> sequence = new List<int>();

            // The loop keeps multiplying the float and stops once it falls below minValue. From
            // 100 the last value kept is 1.156 → 1, because the next value, 0.77, is below 1. A
            // gain of 1 yields just 1 and then 0. The check below drops a rounded value equal to
            // the previous one, which happens when decayFactor is close to 1.
            for (float current = startAmount; current >= minValue; current *= decayFactor)
            {
                int roundedValue = Mathf.RoundToInt(current);
                if (sequence.Count == 0 || sequence[sequence.Count - 1] != roundedValue)
                {
                    sequence.Add(roundedValue);
                }
            }

            // Always end with 0
            sequence.Add(0);
            return sequence;
        }

    }
}
