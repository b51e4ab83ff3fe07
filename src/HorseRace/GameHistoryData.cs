/*
 * Fills one ticket history row from a GameHistoryItem and lets the user select it. SetData writes
 * the labels and builds the draw time by putting the date part of the ticket time in front of the
 * draw time. It also wires the row's button. The static currentlySelected is shared by all rows,
 * so selecting one turns the previous row white and this one green, keeping a single highlight.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace HorseRace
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
        /// Shared by every row; holds the last row clicked until another row is picked.
        /// </summary>
        public static GameHistoryData currentlySelected;
        public string currentTicketId;

        public string GetTicketId()
        {
            return currentTicketId;
        }
        public void SetData(InfoPanel.GameHistoryItem data)
        {
            currentTicketId = data.ticketId;
            ticketIdText.text = data.ticketId;
            gameIdText.text = data.gameId;
            playedText.text = data.played.ToString();
            wonText.text = data.won.ToString();
            endText.text = data.end.ToString();
            statusText.text = data.statusName.ToString();

            string ticketDate = data.tickettime;
            string drawTime = data.drawtime;

            string datePart = "";

            if (!string.IsNullOrEmpty(ticketDate))
            {
                // The date is the text before the first space. A missing space, or a space at
                // index 0, leaves datePart empty, and drawTime is shown on its own.
                int spaceIndex = ticketDate.IndexOf(' ');
                if (spaceIndex > 0)
                {
                    datePart = ticketDate.Substring(0, spaceIndex); // "25/06/2025"
                }
            }

            string formattedDrawTime = !string.IsNullOrEmpty(datePart)
                ? datePart + " " + drawTime // "25/06/2025 9:45:25 PM"
                : drawTime; // fallback if parsing failed

            drawTimeText.text = formattedDrawTime;
            ticketTimeText.text = data.tickettime;

            m_Result.text = data.result;

            // Setup selection button
            selectButton.onClick.RemoveAllListeners();
            // Listeners are removed first, so a row that is filled again still runs
            // OnSelectClicked only once per click.
            selectButton.onClick.AddListener(OnSelectClicked);
        }

        private void OnSelectClicked()
        {
            // Reset previously selected item
            if (currentlySelected != null && currentlySelected != this)
            {
                currentlySelected.SetSelected(false);
            }

            // Set this item as selected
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
