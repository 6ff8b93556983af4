/*
 * Call ids 62 to 66 for the mod's RPCs, sent by GunManager and matched in RPCPatch.
 */
namespace BelvoLia
{
    enum CustomRPC
    {
        FireBullet = 9 + 53,
        DestroyBullet = 10 + 53,
        HoldGun = 11 + 53,
        StowGun = 12 + 53,
        BulletMurderPlayer = 13 + 53
    }
}
