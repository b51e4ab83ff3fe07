/*
 * Binds one ticket record from the history response to a row of text fields and makes the row
 * selectable. InfoPanel calls SetData on each reused row after every history fetch. Clicking a row
 * stores it in the static currentlySelected, which InfoPanel's cancel, claim, details and reprint
 * handlers read to get the ticket ID. The previously selected row is repainted white before the
 * new one turns green, so one row at a time shows as selected.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlleLio
{
    public class GameHistoryData : MonoBehaviour
    {
        [Header("Text Fields")]
        public TextMeshProUGUI ticketIdText;
        public TextMeshProUGUI gameIdText;
        public TextMeshProUGUI playedText;
        public TextMeshProUGUI wonText;
        public TextMeshProUGUI endText;
        public TextMeshProUGUI statusText;
        public TextMeshProUGUI drawTimeText;
        public TextMeshProUGUI ticketTimeText;
        public TextMeshProUGUI m_Result;

        [Header("Selection")]
        public Button selectButton;
        public Image buttonBackground;

        /// <summary>
        /// Shared by every row, so one ticket at a time counts as selected. It is set only by a
        /// click, not by SetData.
        /// </summary>
        public static GameHistoryData currentlySelected;
        public string currentTicketId;

        public string GetTicketId()
        {
            return currentTicketId;
        }

        public void SetData(InfoPanel.GameHistoryItem data)
        {
            // Store Ticket ID
            currentTicketId = data.ticketId;

            // Set fields
            ticketIdText.text = data.ticketId;
            gameIdText.text = "AlleLio";
            playedText.text = data.played.ToString();
            wonText.text = data.won.ToString();
            endText.text = data.end.ToString();
            statusText.text = data.statusName.ToString();

            // Take the date part from tickettime (assuming format "yyyy-MM-dd HH:mm:ss")
            string tickettime = data.tickettime;
            string drawtime = data.drawtime;

            // Stays empty unless tickettime has a space after its first character. For example, a
            // space at index 10 keeps the first 10 characters, which are then placed before
            // drawtime with a space between.
            string datePart = "";
           
            if (!string.IsNullOrEmpty(tickettime))
            {
                // Find the space that separates the date from the time
                int timeSeparatorIndex = tickettime.IndexOf(' ');
                if (timeSeparatorIndex > 0)
                {
                    datePart = tickettime.Substring(0, timeSeparatorIndex);
                }
            }

            // When there is no date part, for example when tickettime is empty, has no space or
            // starts with one, the draw time is shown on its own.
            string drawTimeResult = !string.IsNullOrEmpty(datePart) ? $"{datePart} {drawtime}" : drawtime;

            drawTimeText.text = drawTimeResult;

            ticketTimeText.text = data.tickettime;
            m_Result.text = data.result;

           

            // Rows are reused across fetches and SetData runs on each one every time. Dropping the
            // old listeners first keeps a click from firing OnSelectClicked several times.
            selectButton.onClick.RemoveAllListeners();
            selectButton.onClick.AddListener(OnSelectClicked);
        }

        private void OnSelectClicked()
        {
            if (currentlySelected != null && currentlySelected != this)
            {
                currentlySelected.SetSelected(false);
            }

            SetSelected(true);
            currentlySelected = this;

            Debug.Log("Selected Ticket ID: " + currentTicketId);
        }

        private void SetSelected(bool isSelected)
        {
            buttonBackground.color = isSelected ? Color.green : Color.white;
        }
    }
}
