using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlleLio
{
    /// <summary>
    /// An arrow beside a row of ten board positions. Its click stakes the chip on each of them, and
    /// its highlight is lit while all of them hold a stake.
    /// </summary>
    public class ArrowBets : MonoBehaviour
    {
        private static readonly List<ArrowBets> allArrows = new List<ArrowBets>();

        public Button m_ArrowButton;
        public BetAmount[] m_RowBets;
        public GameObject m_HighLight;

        private void Awake()
        {
            allArrows.Add(this);
            m_HighLight.SetActive(false);
            m_ArrowButton.onClick.AddListener(OnArrowClicked);
        }

        public void OnArrowClicked()
        {
            // The isAll path plays no sound per position, so the row plays one.
            foreach (BetAmount bet in m_RowBets)
            {
                bet.OnBetButtonClicked(true);
            }
            SoundManager.Instance.PlayBetSound();
            RefreshAllHighlights();
        }

        public static void RefreshAllHighlights()
        {
            // Arrows of an unloaded scene compare equal to null and are dropped.
            allArrows.RemoveAll(arrow => arrow == null);
            foreach (ArrowBets arrow in allArrows)
            {
                bool allPlaced = true;
                foreach (BetAmount bet in arrow.m_RowBets)
                {
                    if (bet.betAmount <= 0)
                    {
                        allPlaced = false;
                    }
                }
                arrow.m_HighLight.SetActive(allPlaced);
            }
        }
    }
}
