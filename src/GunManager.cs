/*
 * Keeps this client's gun and bullet game objects in static dictionaries and creates, moves and
 * destroys them. Guns are keyed by player id. Bullets are keyed by an int id, and their owner and
 * age live in parallel dictionaries that FireBullet fills and DestroyBullet empties together. Each
 * Rpc method applies the change locally and then sends the same arguments, which RPCPatch passes
 * to the plain method on receiving clients. BulletMurderPlayer turns a hit into a kill and uses
 * CancelSnapTo to skip the next snap.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using Reactor.Extensions;

namespace BelvoLia
{
    public static class GunManager
    {

        public static Dictionary<byte, GameObject> guns = new Dictionary<byte, GameObject>();
        public static Dictionary<int, GameObject> bullets = new Dictionary<int, GameObject>();
        public static Dictionary<int, float> bullettime = new Dictionary<int, float>();
        public static Dictionary<int, byte> bulletowners = new Dictionary<int, byte>();

        /// <summary>
        /// Returns degrees counterclockwise from straight down, in [0, 360). Atan2 gets x first and
        /// -y second, and the x &lt; 0 branch adds 360 to the negative result. So (0,-1) gives 0,
        /// (1,0) gives 90, (0,1) gives 180 and (-1,0) gives -90 + 360 = 270.
        /// </summary>
        public static float Angle(Vector2 direction)
        {
            if (direction.x < 0)
            {
                return (float)(360 - (Mathf.Atan2(direction.x, -direction.y) * 180 / Math.PI) * -1);
            }
            else
            {
                return (float)(Mathf.Atan2(direction.x, -direction.y) * 180 / Math.PI);
            }
        }
        /// <summary>
        /// The bullet starts 0.3 above pos, 0.5 along the aim and 0.13 to one side, with that side
        /// mirrored for aims between 90 and 270 degrees. Its velocity is 9 units along the angle
        /// plus the shooter's momentum; angle 0 with no momentum gives (9, 0). Gravity is off, so
        /// it flies straight.
        /// </summary>
        public static void FireBullet(int bulletId, byte playerId, Vector2 pos, float angle, Vector3 momentum) {
            var bullet = new GameObject();
            var spr = bullet.AddComponent<SpriteRenderer>();
            var bdy = bullet.AddComponent<Rigidbody2D>();
            var trf = bullet.AddComponent<RectTransform>();
            spr.sprite = ResourceManager.bullet.CreateSprite();
            bullet.transform.position = pos + new Vector2(0, 0.3f) + (Vector2)(Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0.5f, (angle > 90 && angle < 270) ? -0.13f : 0.13f));
            bdy.velocity = (Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(9, 0, 0)) + momentum;
            spr.flipY = bullet.GetComponent<Rigidbody2D>().velocity.x < 0;
            trf.eulerAngles = Vector3.forward * angle;
            bdy.gravityScale = 0;
            bullets[bulletId] = bullet;
            bulletowners[bulletId] = playerId;
            bullettime[bulletId] = 0;
        }
        /// <summary>
        /// Unknown ids are ignored, so a destroy that arrives twice, or after ClearAllThings, does
        /// nothing.
        /// </summary>
        public static void DestroyBullet(int bulletId) {
            if (bullets.ContainsKey(bulletId))
            {
                bullets[bulletId].Destroy();
                bullets.Remove(bulletId);
                bulletowners.Remove(bulletId);
                bullettime.Remove(bulletId);
            }
        }
        /// <summary>
        /// Replaces any gun the player already holds with one 0.3 above pos, turned to angle. For
        /// aims between 90 and 270 degrees, both the gun and that player's own sprite are mirrored.
        /// </summary>
        public static void HoldGun(byte playerId, Vector2 pos, float angle)
        {
            if (guns.ContainsKey(playerId))
            {
                guns[playerId].Destroy();
                guns.Remove(playerId);
            }
            var gun = new GameObject();
            var spr = gun.AddComponent<SpriteRenderer>();
            var trf = gun.AddComponent<RectTransform>();
            gun.transform.position = pos + new Vector2(0, 0.3f);
            spr.sprite = ResourceManager.gun.CreateSprite();
            spr.flipY = angle > 90 && angle < 270;
            foreach (var pc in PlayerControl.AllPlayerControls)
            {
                if (pc.PlayerId == playerId)
                {
                    pc.GetComponent<SpriteRenderer>().flipX = angle > 90 && angle < 270;
                }
            }
            trf.eulerAngles = Vector3.forward * angle;
            guns[playerId] = gun;
        }
        public static void StowGun(byte playerId)
        {
            if (guns.ContainsKey(playerId))
            {
                guns[playerId].Destroy();
                guns.Remove(playerId);
            }
        }
        /// <summary>
        /// Does nothing unless the game has started and the bullet is known. The nested loops pair
        /// the victim with the bullet's owner, and the counter is raised before each MurderPlayer
        /// so the next SnapTo on this client is skipped. The bullet is destroyed even if no pair
        /// matches.
        /// </summary>
        public static void BulletMurderPlayer(byte playerId, int bulletId)
        {
            if (AmongUsClient.Instance.GameState != InnerNet.InnerNetClient.GameStates.Started) return;
            if (!bulletowners.ContainsKey(bulletId)) return;
            foreach (var pc in PlayerControl.AllPlayerControls)
            {
                foreach (var killer in PlayerControl.AllPlayerControls)
                {
                    if (pc.PlayerId == playerId && killer.PlayerId == bulletowners[bulletId])
                    {
                        CancelSnapTo.cancel++;
                        killer.MurderPlayer(pc);
                    }
                }
            }
            DestroyBullet(bulletId);
        }
        // RPCs
        public static void RpcFireBullet(int bulletId, byte playerId, Vector2 pos, float angle, Vector3 momentum)
        {
            // The write order is int id, byte player, then pos x, pos y, angle, momentum x and
            // momentum y. It must match the reads in RPCPatch. Momentum z is not sent, so
            // receivers use 0.
            FireBullet(bulletId, playerId, pos, angle, momentum);
            var messageWriter = AmongUsClient.Instance.StartRpcImmediately(PlayerControl.LocalPlayer.NetId, (byte)CustomRPC.FireBullet, Hazel.SendOption.None, -1);
            messageWriter.Write(bulletId);
            messageWriter.Write(playerId);
            messageWriter.Write(pos.x);
            messageWriter.Write(pos.y);
            messageWriter.Write(angle);
            messageWriter.Write(momentum.x);
            messageWriter.Write(momentum.y);
            AmongUsClient.Instance.FinishRpcImmediately(messageWriter);
        }

        public static void RpcDestroyBullet(int bulletId)
        {
            DestroyBullet(bulletId);
            var messageWriter = AmongUsClient.Instance.StartRpcImmediately(PlayerControl.LocalPlayer.NetId, (byte)CustomRPC.DestroyBullet, Hazel.SendOption.None, -1);
            messageWriter.Write(bulletId);
            AmongUsClient.Instance.FinishRpcImmediately(messageWriter);
        }

        public static void RpcHoldGun(byte playerId, Vector2 pos, float angle)
        {
            HoldGun(playerId, pos, angle);
            var messageWriter = AmongUsClient.Instance.StartRpcImmediately(PlayerControl.LocalPlayer.NetId, (byte)CustomRPC.HoldGun, Hazel.SendOption.None, -1);
            messageWriter.Write(playerId);
            messageWriter.Write(pos.x);
            messageWriter.Write(pos.y);
            messageWriter.Write(angle);
            AmongUsClient.Instance.FinishRpcImmediately(messageWriter);
        }

        public static void RpcStowGun(byte playerId)
        {
            StowGun(playerId);
            var messageWriter = AmongUsClient.Instance.StartRpcImmediately(PlayerControl.LocalPlayer.NetId, (byte)CustomRPC.StowGun, Hazel.SendOption.None, -1);
            messageWriter.Write(playerId);
            AmongUsClient.Instance.FinishRpcImmediately(messageWriter);
        }

        public static void RpcBulletMurderPlayer(byte playerId, int bulletId)
        {
            // Each receiver repeats the kill check against its own game state and bullet table.
            BulletMurderPlayer(playerId, bulletId);
            var messageWriter = AmongUsClient.Instance.StartRpcImmediately(PlayerControl.LocalPlayer.NetId, (byte)CustomRPC.BulletMurderPlayer, Hazel.SendOption.None, -1);
            messageWriter.Write(playerId);
            messageWriter.Write(bulletId);
            AmongUsClient.Instance.FinishRpcImmediately(messageWriter);
        }
    }
}
