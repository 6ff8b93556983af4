/*
 * Skips PlayerPhysics.SnapTo while the counter is positive, using up one count per skipped call;
 * GunManager raises it before each bullet kill.
 */
using HarmonyLib;
using UnityEngine;

namespace BelvoLia
{
    [HarmonyPatch(typeof(PlayerPhysics), nameof(PlayerPhysics.SnapTo))]
    public static class CancelSnapTo
    {
        internal static int cancel = 0;
        public static bool Prefix()
        {
            if (cancel > 0) {
                cancel--;
                return false;
            } else {
                return true;
            }
        }
    }
}
