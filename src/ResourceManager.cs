/*
 * Loads the gun and bullet images from embedded resource bytes into textures before each
 * HudManager.Start. Until then, both fields hold empty textures.
 */
using HarmonyLib;
using Reactor.Unstrip;
using Reactor.Extensions;
using UnityEngine;

namespace BelvoLia
{
    [HarmonyPatch(typeof(HudManager), nameof(HudManager.Start))]
    public static class ResourceManager
    {

        public static Texture2D gun = GUIExtensions.CreateEmptyTexture();
        public static Texture2D bullet = GUIExtensions.CreateEmptyTexture();

        public static void Prefix()
        {
            Load();
        }

        /// <summary>
        /// It has no yield, so it is not an iterator: calling it does all the loading at once and
        /// returns null.
        /// </summary>
        public static System.Collections.IEnumerator Load() {
            gun = GUIExtensions.CreateEmptyTexture();
            bullet = GUIExtensions.CreateEmptyTexture();

            ImageConversion.LoadImage(gun, Properties.Resources.gun, false);
            ImageConversion.LoadImage(bullet, Properties.Resources.bullet, false);

            return null;
        }
    }
}
