/*
 * Holds the text field where one history row shows its result.
 */
using TMPro;
using UnityEngine;

namespace AlleLio
{
    public class HistoryBase : MonoBehaviour
    {
        public TextMeshProUGUI m_HistoryResult;

    }
}
