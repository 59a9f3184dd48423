// Stand-in for the Nice Vibrations haptics plug-in: logs each haptic it is asked to play.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Success,
        Failure,
        MediumImpact,
        HeavyImpact
    }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false)
        {
            Debug.Log("Haptic: " + type);
        }
    }
}
