/*
 * Destroys every held gun and bullet on this client, and runs that cleanup before the intro
 * cutscene coroutine steps, when a meeting HUD starts and when the end-game screen rejoins.
 */
using HarmonyLib;
using System.Linq;
using UnityEngine;

namespace BelvoLia
{
    public class ClearAllThings
    {
        public static void Clear() {
            // The keys are copied with ToList because StowGun and DestroyBullet remove entries
            // from the dictionaries being looped over.
            foreach (var playerid in GunManager.guns.Keys.ToList())
            {
                GunManager.StowGun(playerid);
            }
            foreach (var bulletid in GunManager.bullets.Keys.ToList())
            {
                GunManager.DestroyBullet(bulletid);
            }
        }

        /// <summary>
        /// The prefix is on MoveNext, which runs on each step of the intro coroutine, so Clear runs
        /// on each of those steps.
        /// </summary>
        [HarmonyPatch(typeof(IntroCutscene.CoBegin__d), nameof(IntroCutscene.CoBegin__d.MoveNext))]
        public static class ClearOnIntro
        {
            public static void Prefix()
            {
                Clear();
            }
        }

        [HarmonyPatch(typeof(MeetingHud), nameof(MeetingHud.Start))]
        public static class ClearOnMeeting
        {
            public static void Prefix()
            {
                Clear();
            }
        }

        [HarmonyPatch(typeof(EndGameManager), nameof(EndGameManager.CoJoinGame))]
        public static class ClearOnEnd
        {
            public static void Prefix()
            {
                Clear();
            }
        }
    }
}
