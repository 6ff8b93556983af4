/*
 * Handles the mod's RPCs after PlayerControl.HandleRpc, taking the first parameter as the call id
 * and the second as the payload reader. Each case reads the fields in the same order and types as
 * the matching GunManager Rpc method wrote them. It then calls the plain GunManager method, so the
 * message is not sent on again. Ids not in CustomRPC fall through untouched.
 */
using HarmonyLib;
using Hazel;
using UnityEngine;
using InnerNet;

namespace BelvoLia
{
    [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.HandleRpc))]
    internal static class RPCPatch
    {
        public static void Postfix(byte HKHMBLJFLMC, MessageReader ALMCIJKELCP)
        {
            var id = HKHMBLJFLMC;
            var reader = ALMCIJKELCP;
            switch (id)
            {
                case (byte)CustomRPC.FireBullet: {
                        // Reads an int id, a byte player and five floats: position x and y, angle,
                        // momentum x and y. Momentum z becomes 0.
                        int bulletId = reader.ReadInt32();
                        byte playerId = reader.ReadByte();
                        float posx = reader.ReadSingle();
                        float posy = reader.ReadSingle();
                        float angle = reader.ReadSingle();
                        float momentumx = reader.ReadSingle();
                        float momentumy = reader.ReadSingle();
                        GunManager.FireBullet(bulletId, playerId, new Vector2(posx, posy), angle, new Vector3(momentumx, momentumy));
                    }
                    break;
                case (byte)CustomRPC.DestroyBullet: {
                        int bulletId = reader.ReadInt32();
                        GunManager.DestroyBullet(bulletId);
                    }
                    break;
                case (byte)CustomRPC.HoldGun:
                    {
                        byte playerId = reader.ReadByte();
                        float posx = reader.ReadSingle();
                        float posy = reader.ReadSingle();
                        float angle = reader.ReadSingle();
                        GunManager.HoldGun(playerId, new Vector2(posx, posy), angle);
                    }
                    break;
                case (byte)CustomRPC.StowGun: {
                        byte playerId = reader.ReadByte();
                        GunManager.StowGun(playerId);
                    }
                    break;
                case (byte)CustomRPC.BulletMurderPlayer:
                    {
                        // The player byte comes before the bullet int here, the reverse of
                        // FireBullet's order, as RpcBulletMurderPlayer writes them.
                        byte playerId = reader.ReadByte();
                        int bulletId = reader.ReadInt32();
                        GunManager.BulletMurderPlayer(playerId, bulletId);
                    }
                    break;
            }
        }
    }
}
