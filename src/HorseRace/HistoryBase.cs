/*
 * Shows one race history entry: the time span, the draw number, the horse's name and picture, and
 * a booster badge when one applies.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace HorseRace
{
    public class HistoryBase : MonoBehaviour
    {
        public TextMeshProUGUI m_TimeText;
        public TextMeshProUGUI m_Result;

        public Image m_HorseImage;
        public TextMeshProUGUI m_HorseName;
        public Image m_BoosterImage;

        /// <summary>
        /// Sets the history item card with provided data
        /// </summary>
        public void SetCard(string drawNo, string timeText, int booster, string horseName, Sprite boosterSprite = null, Sprite horseSprite = null)
        {
            m_TimeText.text = timeText;
            m_Result.text = drawNo;

            // Booster setup
            if (booster > 1 && boosterSprite != null)
            {
                // The badge shows only when booster is above 1 and a sprite was given; otherwise
                // it is hidden, so a reused card loses any old badge.
                m_BoosterImage.sprite = boosterSprite;
                m_BoosterImage.gameObject.SetActive(true);
            }
            else
            {
                m_BoosterImage.gameObject.SetActive(false);
            }

            m_HorseName.text = horseName;
            // A null sprite leaves the image's current sprite in place.
            if (horseSprite != null)
            {
                m_HorseImage.sprite = horseSprite;
            }
        }

    }
}
