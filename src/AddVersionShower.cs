/*
 * Appends a label to the game's version text after VersionShower.Start runs, so the text shows the
 * mod is loaded.
 */
using HarmonyLib;
using Reactor.Extensions;
using UnityEngine;

namespace BelvoLia
{
    [HarmonyPatch(typeof(VersionShower), nameof(VersionShower.Start))]
    public static class AddVersionShower
    {
        public static void Postfix(VersionShower __instance)
        {
            __instance.text.Text += " + Machine gun mod";
        }
    }
}
