/*
 * Keeps a local copy of the player's coins, which is reset from the server through ApiHandler and
 * adjusted locally by AddCoins and SubtractCoins. Every change is written to m_Coins with two
 * decimals. A single instance survives scene loads, and any later copy destroys itself in Awake.
 */
using TMPro;
using UnityEngine;

namespace AlleLio
{
    /// <summary>
    /// The player's coins as the server reports them, less the stakes placed since.
    /// </summary>
    public class PlayerData : MonoBehaviour
    {
        public static PlayerData Instance { get; private set; }

        private float totalCoins;
        public TextMeshProUGUI m_Coins;

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            // The object is kept across scene loads, so Instance stays valid after a scene change.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// AlleLio shows the new balance at once, so animate is never passed as true.
        /// </summary>
        public void SetPlayerBalance(bool animate = false)
        {
            // The reply arrives later and overwrites totalCoins, which discards any local adds or
            // subtracts made since.
            ApiHandler.Instance.GetUserBalance(delegate (float balance)
            {
                totalCoins = balance;
                UpdateCoinUI();
                print("Player Balance: " + totalCoins);
            });
        }

        public void AddCoins(float amount)
        {
            totalCoins += amount;
            UpdateCoinUI();
        }

        public bool SubtractCoins(float amount)
        {
            // An equal amount is allowed: 10 coins less a 10 stake leaves 0 and returns true. 10.5
            // against 10 returns false and shows the popup.
            if (totalCoins >= amount)
            {
                totalCoins -= amount;
                UpdateCoinUI();
                return true;
            }
            UIManager.Instance.ShowNotEnoughCoins();
            Debug.Log("Not enough coins!");
            return false;
        }

        private void UpdateCoinUI()
        {
            if (m_Coins != null)
            {
                // "F2" shows 12.5 as "12.50".
                m_Coins.text = totalCoins.ToString("F2");
            }
        }

        public float GetTotalCoins()
        {
            return totalCoins;
        }
    }
}
