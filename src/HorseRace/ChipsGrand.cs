/*
 * Component that holds one TextMeshPro label for a chips value.
 */
using TMPro;
using UnityEngine;

namespace HorseRace
{
    public class ChipsGrand : MonoBehaviour
    {
        public TextMeshProUGUI chipsValueText;
    }
}
