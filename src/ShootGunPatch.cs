/*
 * Runs the local player's shooting on each HUD frame. It shakes the camera harder while any gun is
 * out in a started game and keeps every gun at its owner's position. It fires and stows through
 * GunManager's Rpc methods. It also checks hits and expiry only for bullets this client owns, so
 * the owner alone decides each bullet's hits and lifetime.
 */
using HarmonyLib;
using UnityEngine;

namespace BelvoLia
{
    [HarmonyPatch(typeof(HudManager), nameof(HudManager.Update))]
    internal class ShootGunPatch
    {
        /// <summary>
        /// Seconds since the last shot, or the remainder left after it; this gates both firing and
        /// stowing.
        /// </summary>
        private static float ctr = 0;
        private static readonly System.Random rng = new System.Random();
        public static void Postfix()
        {
            ctr += Time.deltaTime;
            if (AmongUsClient.Instance.GameState == InnerNet.InnerNetClient.GameStates.Started) {
                var cam = Camera.main.GetComponent<FollowerCamera>();
                if (GunManager.guns.Keys.Count > 0) {
                    cam.shakeAmount = 0.06f;
                    cam.shakePeriod = 20f;
                }
                else {
                    cam.shakeAmount = 0.02f;
                    cam.shakePeriod = 0.3f;
                }
            }
            foreach (var gun in GunManager.guns.Keys)
            {
                foreach (var pc in PlayerControl.AllPlayerControls)
                {
                    if (pc.PlayerId == gun) {
                        GunManager.guns[gun].transform.position = pc.GetTruePosition() + new Vector2(0, 0.3f);
                    }
                }
            }
            // Fires only while the right mouse button is held, more than 0.1 s after the last
            // shot, and when the player can move and is either outside a started game or dead.
            if (Input.GetKey(KeyCode.Mouse1) && ctr > 0.1 && (AmongUsClient.Instance.GameState != InnerNet.InnerNetClient.GameStates.Started || PlayerControl.LocalPlayer.Data.IsDead) && PlayerControl.LocalPlayer.CanMove)
            {
                // Keeping the remainder holds the rate near ten shots a second: ctr 0.13 becomes
                // 0.03.
                ctr = ctr % 0.1f;
                var posstart = PlayerControl.LocalPlayer.GetTruePosition();
                var mom = (Vector3)PlayerControl.LocalPlayer.MyPhysics.body.velocity;
                // Aim is measured from the gun's spot 0.3 above the player. Subtracting 90 shifts
                // Angle's down-based result so that right is 0, up 90, left 180 and down -90.
                float angle = GunManager.Angle(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y) - posstart - new Vector2(0, 0.3f)) - 90;
                GunManager.RpcHoldGun(PlayerControl.LocalPlayer.PlayerId, posstart, angle);
                GunManager.RpcFireBullet(rng.Next(), PlayerControl.LocalPlayer.PlayerId, posstart, angle, mom);
            }
            if ((!Input.GetKey(KeyCode.Mouse1) || !PlayerControl.LocalPlayer.CanMove) && ctr > 0.1 && GunManager.guns.ContainsKey(PlayerControl.LocalPlayer.PlayerId)) {
                GunManager.RpcStowGun(PlayerControl.LocalPlayer.PlayerId);
            }
            // The keys are copied because a hit can remove the bullet, and the inner loop stops at
            // the first player hit.
            foreach (var bullet in new System.Collections.Generic.List<int>(GunManager.bullets.Keys)) {
                if (GunManager.bulletowners[bullet] == PlayerControl.LocalPlayer.PlayerId) {
                    foreach (var pc in PlayerControl.AllPlayerControls) {
                        if (pc.Data.IsDead || pc.Data.Disconnected) continue;
                        if (pc.GetComponent<SpriteRenderer>().bounds.Contains(GunManager.bullets[bullet].transform.position))
                        {
                            GunManager.RpcBulletMurderPlayer(pc.PlayerId, bullet);
                            break;
                        }
                    }
                }
            }
            foreach (var bullet in new System.Collections.Generic.List<int>(GunManager.bullets.Keys))
            {
                if (GunManager.bulletowners[bullet] == PlayerControl.LocalPlayer.PlayerId)
                {
                    // Bullets expire after living more than 0.5 s, counted in frames on the
                    // owner's client.
                    if (GunManager.bullettime[bullet] > 0.5f)
                    {
                        GunManager.RpcDestroyBullet(bullet);
                    } else
                    {
                        GunManager.bullettime[bullet] += Time.deltaTime;
                    }
                }
            }
        }
    }
}
