/*
 * Builds the race history list. AddHistoryItem instantiates UIManager's history prefab under
 * m_HistoryBaseParent and fills it with the draw number, an open-to-close time span, a booster
 * sprite, and the horse's name and picture. ClearAllData destroys every row under that parent. A
 * single instance is kept in Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace HorseRace
{
    public class GameHistoryHandler : MonoBehaviour
    {
        public static GameHistoryHandler Instance { get; private set; }
        public Transform m_HistoryBaseParent;

        [Header("Booster Sprites")]
        public List<Sprite> boosterSprites;
        public Sprite defaultBoosterSprite;

        [Header("Horse Sprites")]
        public List<Sprite> horsesSprites;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void ClearAllData()
        {
            foreach (Transform item in m_HistoryBaseParent)
            {
                // Destroy takes effect at the end of the frame, so the rows still exist until
                // then.
                Destroy(item.gameObject);
            }
        }

        public void AddHistoryItem(string drawNo, string timeOpen, string timeClose, int horseId, int booster)
        {
            // Instantiate the history item
            HistoryBase historyItem = Instantiate(UIManager.Instance.historyPrefab, m_HistoryBaseParent);

            // Create time display string
            string timeText = timeOpen + " - " + timeClose;

            // Create booster sprite reference
            Sprite boosterSprite = null;
            // Booster 2 uses the first sprite and booster 3 the second; 0, 1, or a value past the
            // end of the list gives no sprite.
            if (booster > 1 && (booster - 2) < boosterSprites.Count)
            {
                boosterSprite = boosterSprites[booster - 2];
            }

            // Get horse name and sprite from ID
            (string horseName, Sprite horseSprite) = GetHorseDetails(horseId);

            // Initialize the history item
            historyItem.SetCard(drawNo, timeText, booster, horseName, boosterSprite, horseSprite);
        }

        // Helper method to convert horse ID to name and sprite
        public (string horseName, Sprite horseSprite) GetHorseDetails(int horseId)
        {
            // Ids 1 to 12 have names; any other id gives Unknown.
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
            // The sprite index is the id minus 1, so id 1 takes sprite 0; ids outside the list
            // give null.
            if (horseId - 1 >= 0 && horseId - 1 < horsesSprites.Count)
            {
                horseSprite = horsesSprites[horseId - 1];
            }

            return (horseName, horseSprite);
        }
    }
}
