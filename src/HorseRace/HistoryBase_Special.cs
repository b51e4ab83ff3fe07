/*
 * Fills a history card whose draw number is itself a horse id. It looks up the horse's name and
 * picture from GameHistoryHandler's sprite list and shows a booster badge only when booster is
 * above 1 and a sprite is given.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace HorseRace
{
    public class HistoryBase_Special : MonoBehaviour
    {
        public TextMeshProUGUI m_TimeText;
        public TextMeshProUGUI m_Result;

        public Image m_HorseImage;
        public TextMeshProUGUI m_HorseName;
        public Image m_BoosterImage;

        public void SetSpecialCard(string drawNo, string timeText, int booster, Sprite boosterSprite = null)
        {
            m_Result.text = drawNo;
            m_TimeText.text = timeText;

            // Determine booster sprite
            if (booster > 1 && boosterSprite != null)
            {
                m_BoosterImage.sprite = boosterSprite;
                m_BoosterImage.gameObject.SetActive(true);
            }
            else
            {
                m_BoosterImage.gameObject.SetActive(false);
            }

            // Parse horse ID from drawNo
            int horseId = int.TryParse(drawNo, out int id) ? id : 0;

            // A non-numeric draw number parses to 0, which maps to Unknown and no sprite.
            var (horseName, horseSprite) = GetHorseDetails(horseId);

            // Unlike HistoryBase, the sprite is assigned even when it is null, which clears any
            // previous picture.
            m_HorseImage.sprite = horseSprite;
            m_HorseName.text = horseName;
        }

        public (string horseName, Sprite horseSprite) GetHorseDetails(int horseId)
        {
            string horseName = horseId switch
            {
                1 => "Chetak",
                2 => "Lucky",
                3 => "Baazigar",
                4 => "Jeet",
                5 => "Tiger",
                6 => "Rocky",
                7 => "Toofan",
                8 => "Rangeela",
                9 => "Arjun",
                10 => "Royal",
                11 => "Tarzan",
                12 => "Star",
                _ => "Unknown"
            };

            Sprite horseSprite = null;
            int spriteIndex = horseId - 1; // 0-based for zero-based sprite index

            // Needs GameHistoryHandler.Instance to be set. Ids 1 to 12 map to indexes 0 to 11 when
            // that many sprites exist.
            if (spriteIndex >= 0 && spriteIndex < GameHistoryHandler.Instance.horsesSprites.Count)
            {
                horseSprite = GameHistoryHandler.Instance.horsesSprites[spriteIndex];
            }

            return (horseName, horseSprite);
        }

    }
}
