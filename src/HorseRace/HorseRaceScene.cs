using UnityEngine;

namespace HorseRace
{
    public static class HorseRaceScene
    {
        public static GameObject Build(bool printerEnabled)
        {
            return null;
        }
    }
}
