/*
 * BetAmount reaches this class through Instance, calling SetTotalBetPlacedValue after every stake
 * change and ShowNotEnoughCoins when coins fall short. Awake hides the message popup, the ticket
 * panel and the take-win popup, so the scene opens with them closed whatever their saved state.
 * SetButtonInteractable switches the betting controls together, and ShowMessage keeps at most one
 * hide coroutine alive through messageCoroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace HorseRace
{
    /// <summary>
    /// Singleton that holds the scene's UI references, locks and opens betting and shows the
    /// totals and popups.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance { get; private set; }

        [Header("Prefabs")]
        public HistoryBase historyPrefab;

        [Header("Betting")]
        [Tooltip("The horses and the special group positions")]
        public Button[] m_BetableButtons;
        [Tooltip("Chips, group buttons, random, double, clear and BetOk")]
        public Button[] m_BettingButtons;
        public Button m_RebetButton;

        [Header("Race")]
        public GameObject m_HorseAnimGameObject;
        public GameObject m_TakeWinPopUp;
        public HistoryBase_Special m_LastResultCard;

        [Header("Texts")]
        public TextMeshProUGUI m_TotalBetText;
        public TextMeshProUGUI m_WinText;
        public TextMeshProUGUI m_TimerText;
        public TextMeshProUGUI m_NextDrawText;

        [Header("Message Popup")]
        public GameObject m_MessagePopUp;
        public TextMeshProUGUI m_MessageText;

        [Header("Ticket Details")]
        public GameObject m_TicketDetailsPanel;
        public TextMeshProUGUI m_TicketDetailsText;

        [Header("Info Panel")]
        public InfoPanel infoPanel;
        public DatePicker m_FromHistoryDatePicker;
        public DatePicker m_ToHistoryDatePicker;
        public DatePicker m_FromReportDatePicker;
        public DatePicker m_ToReportDatePicker;
        public ClaimInputManager claimInputManager;
        public BarcodeGenerator_HorseRace barcodeGenerator;

        /// <summary>
        /// The pending hide of the message popup, kept so that a newer message can cancel it.
        /// </summary>
        private Coroutine messageCoroutine;

        private void Awake()
        {
            Instance = this;
            m_MessagePopUp.SetActive(false);
            m_TicketDetailsPanel.SetActive(false);
            m_TakeWinPopUp.SetActive(false);
        }

        public void SetButtonInteractable(bool interactable)
        {
            // Every entry in both arrays and m_RebetButton must be assigned, or the loop throws on
            // the null and leaves the remaining buttons as they were.
            foreach (Button button in m_BetableButtons)
            {
                button.interactable = interactable;
            }
            foreach (Button button in m_BettingButtons)
            {
                button.interactable = interactable;
            }
            // The rebet button is locked and opened with the rest even though it is in neither
            // array.
            m_RebetButton.interactable = interactable;
        }

        /// <summary>
        /// Read from the positions, not from BetManager.playerBets, so the clears that don't
        /// refresh the total still show 0. Special positions cost nothing and are left out.
        /// </summary>
        public void SetTotalBetPlacedValue()
        {
            float total = 0;
            foreach (Button button in m_BetableButtons)
            {
                // Each betable button must carry a BetAmount, or bet is null and the sum throws.
                BetAmount bet = button.GetComponent<BetAmount>();
                if (!bet.isSpecialBet)
                {
                    // Horses staked 10 and 20 beside a special position showing their group's 30
                    // give 30, not 60.
                    total += bet.betAmount;
                }
            }
            m_TotalBetText.text = total.ToString();
        }

        public void SetTotalWinAmountValue()
        {
            // The amount comes from ApiHandler on each call; nothing here keeps it.
            m_WinText.text = ApiHandler.Instance.GetWinAmountValue().ToString();
        }

        public void ShowNotEnoughCoins()
        {
            ShowMessage("Not enough coins!");
        }

        /// <summary>
        /// The popup stays for 2 seconds. A newer message restarts the wait.
        /// </summary>
        public void ShowMessage(string message)
        {
            m_MessageText.text = message;
            m_MessagePopUp.SetActive(true);
            // Stopping the old hide matters: with a message at 0 s and another at 1.5 s, the first
            // coroutine would otherwise hide the second at 2 s, after half a second.
            if (messageCoroutine != null)
            {
                StopCoroutine(messageCoroutine);
            }
            messageCoroutine = StartCoroutine(HideMessage());
        }

        private IEnumerator HideMessage()
        {
            yield return new WaitForSeconds(2f);
            m_MessagePopUp.SetActive(false);
        }

        public void ShowTicketDetails(string details)
        {
            m_TicketDetailsText.text = details;
            m_TicketDetailsPanel.SetActive(true);
        }
    }
}
