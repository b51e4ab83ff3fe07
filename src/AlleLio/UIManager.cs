/*
 * Holds the scene's UI references for the other scripts through Instance. Awake numbers the three
 * sets of board positions, so that later lookups by name work, and hides the message and ticket
 * panels. The remaining methods switch glows, the rebet button and texts. ShowMessage keeps only
 * one timed hide pending at a time.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlleLio
{
    /// <summary>
    /// Singleton that holds the scene's UI references, numbers the board and shows the popups.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance { get; private set; }

        [Header("Prefabs")]
        public HistoryBase historyPrefab;

        [Header("Board")]
        public BetAmount[] m_BetButtons;
        public BetAmount[] m_LeftTableBets;
        public BetAmount[] m_RightTableBets;

        [Header("Buttons")]
        public Button m_RebetButton;
        public GameObject m_BetOkGlow;
        public GameObject m_BetWinGlow;

        [Header("Texts")]
        public TextMeshProUGUI m_TotalBetText;
        public TextMeshProUGUI m_RoulleteText;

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
        public BarcodeGenerator_Metro barcodeGenerator;
        public SpineTripleFunController spineTripleFunController;

        /// <summary>
        /// Handle of the pending hide, kept so that a newer message can cancel it.
        /// </summary>
        private Coroutine messageCoroutine;

        private void Awake()
        {
            Instance = this;

            // The positions are named here, before any Start, so that lookups by name find them.
            for (int i = 0; i < m_BetButtons.Length; i++)
            {
                // Each of the three arrays is numbered from 0 with its own method, so their
                // indices overlap but the numbering methods differ.
                m_BetButtons[i].SetSerialNumber(i);
            }
            for (int i = 0; i < m_LeftTableBets.Length; i++)
            {
                m_LeftTableBets[i].SetSpecialSerialNumberLeft(i);
            }
            for (int i = 0; i < m_RightTableBets.Length; i++)
            {
                m_RightTableBets[i].SetSpecialSerialNumberRight(i);
            }
            // Hidden here, so both panels start closed whatever state the scene saved them in.
            m_MessagePopUp.SetActive(false);
            m_TicketDetailsPanel.SetActive(false);
        }

        public void DeActiveReBet()
        {
            m_RebetButton.interactable = false;
        }

        public void StopBetWinGlow()
        {
            m_BetWinGlow.SetActive(false);
        }

        public void ClearRoulleteValue()
        {
            m_RoulleteText.text = "";
        }

        public void GlowBetOk(bool glow)
        {
            m_BetOkGlow.SetActive(glow);
        }

        public void SetTotalBetPlacedValue()
        {
            // The text comes from BetManager at call time, so callers invoke this after each
            // change to the stakes.
            m_TotalBetText.text = BetManager.Instance.TotalBetToString();
        }

        public void ShowNotEnoughCoins()
        {
            ShowMessage("Not enough coins!");
        }

        public void ShowMaxBetReached()
        {
            // betLimit is read when the popup opens, so the popup always shows the current limit.
            ShowMessage($"Maximum bet per position is {BetManager.Instance.betLimit}");
        }

        /// <summary>
        /// The popup stays for 2 seconds. A newer message restarts the wait.
        /// </summary>
        public void ShowMessage(string message)
        {
            m_MessageText.text = message;
            m_MessagePopUp.SetActive(true);
            // Suppose message A is shown at 0 s and B at 1.5 s. If A's hide were not stopped, B
            // would close at 2 s; with it stopped, B closes at 3.5 s.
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

        /// <summary>
        /// Nothing here closes this panel again.
        /// </summary>
        public void ShowTicketDetails(string details)
        {
            m_TicketDetailsText.text = details;
            m_TicketDetailsPanel.SetActive(true);
        }
    }
}
