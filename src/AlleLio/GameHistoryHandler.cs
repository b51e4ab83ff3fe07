/*
 * Keeps one scene-wide instance that fills three result lists, for single, double and triple
 * digits, with rows made from UIManager's history prefab. ClearAllData empties all three lists.
 * Each Add method appends one row under its own parent and sets that row's result text to the
 * given value.
 */
using TMPro;
using UnityEngine;

namespace AlleLio
{
    public class GameHistoryHandler : MonoBehaviour
    {
        [Header("History Base Parents")]
        public Transform singleDigitParent;
        public Transform doubleDigitParent;
        public Transform tripleDigitParent;

        public static GameHistoryHandler Instance { get; private set; }

        /// <summary>
        /// The first instance to wake becomes Instance. Any later one destroys its whole
        /// GameObject, not just this component.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Debug.LogWarning("GameHistoryHandler: Duplicate instance detected. Destroying this one.");
                Destroy(gameObject);
            }
        }
        public void ClearAllData()
        {
            // Unity's Destroy takes effect at the end of the frame, so destroying children while
            // iterating them works. The old rows still exist for the rest of this frame.
            foreach (Transform child in singleDigitParent)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in doubleDigitParent)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in tripleDigitParent)
            {
                Destroy(child.gameObject);
            }
        }
        public void AddSingleDigitHistory(string value)
        {
            var resultrow = Instantiate(UIManager.Instance.historyPrefab, singleDigitParent);
            resultrow.m_HistoryResult.text = value;
        }
        public void AddDoubleDigitHistory(string value)
        {
            var resultrow = Instantiate(UIManager.Instance.historyPrefab, doubleDigitParent);
            resultrow.m_HistoryResult.text = value;
        }
        public void AddTripleDigitHistory(string value)
        {
            var resultrow = Instantiate(UIManager.Instance.historyPrefab, tripleDigitParent);
            resultrow.m_HistoryResult.text = value;
        }
    }
}
