/*
 * Checks the mod's behaviour with xUnit through the Program helpers. The static constructor loads
 * the plug-in once. The instance constructor runs Program.SetUp before every test, since xUnit
 * creates a new instance per [Fact], so players, input and recorded RPCs start fresh. Time moves
 * only through Program.Frames or direct Hud.Update calls. CallIds lists the call ids recorded by
 * AmongUsClient, and State renders guns, bullets, owners and death flags as one string so that two
 * runs can be compared.
 */
using System;
using System.Linq;
using BelvoLia;
using HarmonyLib;
using Hazel;
using InnerNet;
using UnityEngine;
using Xunit;

public class JobTests
{
    static JobTests() { new TemplatePlugin().Load(); }

    public JobTests() { Program.SetUp(); }

    private static byte[] CallIds => AmongUsClient.Instance.SentRpcs.Select(rpc => rpc.CallId).ToArray();

    private static void StartAsGhost()
    {
        AmongUsClient.Instance.GameState = InnerNetClient.GameStates.Started;
        PlayerControl.LocalPlayer.Data.IsDead = true;
    }

    /// <summary>
    /// Each gun gives its holder, position and the z angle of its RectTransform; each bullet gives
    /// its id, owner from bulletowners, position and velocity.
    /// </summary>
    private static string State() => string.Join("; ", GunManager.guns.Select(g => $"gun {g.Key} {(Vector2)g.Value.transform.position} {g.Value.GetComponent<RectTransform>().eulerAngles.z}")
        .Concat(GunManager.bullets.Select(b => $"bullet {b.Key} {GunManager.bulletowners[b.Key]} {(Vector2)b.Value.transform.position} {b.Value.GetComponent<Rigidbody2D>().velocity}"))
        .Concat(PlayerControl.AllPlayerControls.Select(pc => $"dead {pc.Data.IsDead}")));

    [Fact]
    public void LoadPatchesEveryHookedMethod()
    {
        // Equals the number of methods Load hooks with Harmony; adding or dropping a patch changes
        // it.
        Assert.Equal(8, new Harmony(TemplatePlugin.Id).GetPatchedMethods().Count());
    }

    [Fact]
    public void VersionLabelEndsWithTheMod()
    {
        var version = new GameObject().AddComponent<VersionShower>();
        version.text = version.gameObject.AddComponent<TextRenderer>();
        version.text.Text = "v1.0";
        version.Start();
        Assert.Equal("v1.0 + Machine gun mod", version.text.Text);
    }

    [Fact]
    public void HudStartLoadsTheSprites()
    {
        Program.Hud.Start();
        Assert.Equal((48, 24, 24, 12), (ResourceManager.gun.width, ResourceManager.gun.height, ResourceManager.bullet.width, ResourceManager.bullet.height));
    }

    [Fact]
    public void FireAimsAtTheMouseEveryTenthOfASecond()
    {
        // Frames is not used, so Physics2D.Simulate never applies this velocity. Over 60 updates
        // of 1/60 s (one second), the test expects 9 to 11 FireBullet RPCs, a HoldGun for each,
        // and the gun 0.3 above player 0.
        PlayerControl.LocalPlayer.MyPhysics.body.velocity = new Vector2(1, 0);
        Input.heldKeys.Add(KeyCode.Mouse1);
        for (var i = 0; i < 60; i++)
        {
            Time.deltaTime = 1 / 60f;
            Program.Hud.Update();
        }
        var velocity = GunManager.bullets.Values.Last().GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(9.90f, velocity.x, 2);
        Assert.Equal(-1.34f, velocity.y, 2);
        Assert.Equal("(0.00, 0.30)", ((Vector2)GunManager.guns[0].transform.position).ToString());
        Assert.InRange(CallIds.Count(id => id == (byte)CustomRPC.FireBullet), 9, 11);
        Assert.Equal(CallIds.Count(id => id == (byte)CustomRPC.FireBullet), CallIds.Count(id => id == (byte)CustomRPC.HoldGun));
    }

    [Fact]
    public void LivingPlayersCannotShootAndLobbyBulletsKillNobody()
    {
        // Player 0 is alive after the start, so 30 frames give no gun and no RPC. Back in Joined,
        // bullets aimed at player 1 send BulletMurderPlayer yet leave it alive.
        AmongUsClient.Instance.GameState = InnerNetClient.GameStates.Started;
        Input.heldKeys.Add(KeyCode.Mouse1);
        Program.Frames(30);
        Assert.Empty(GunManager.guns);
        Assert.Empty(CallIds);

        AmongUsClient.Instance.GameState = InnerNetClient.GameStates.Joined;
        Program.Frames(30);
        Assert.Contains((byte)CustomRPC.BulletMurderPlayer, CallIds);
        Assert.False(Program.Other.Data.IsDead);
    }

    [Fact]
    public void AngleIsMeasuredFromDownOnEachSide()
    {
        // Measured from straight down: (1, 1) gives 135 degrees and its mirror (-1, 1) gives 225.
        Assert.Equal(135f, GunManager.Angle(new Vector2(1, 1)), 3);
        Assert.Equal(225f, GunManager.Angle(new Vector2(-1, 1)), 3);
    }

    [Fact]
    public void GunsFollowTheirHoldersAndShakeTheCamera()
    {
        var cam = Camera.main.GetComponent<FollowerCamera>();
        AmongUsClient.Instance.GameState = InnerNetClient.GameStates.Started;
        GunManager.HoldGun(1, new Vector2(2, 0), 0);
        // Player 1 moves after HoldGun was given (2, 0), so (3, 1.30), 0.3 above the new position,
        // shows that the gun tracks its holder. The shake is 0.06 / 20 while the gun is out and
        // returns to 0.02 / 0.3 after StowGun.
        Program.Other.transform.position = new Vector3(3, 1);
        Program.Frames(1);
        Assert.Equal("(3.00, 1.30)", ((Vector2)GunManager.guns[1].transform.position).ToString());
        Assert.Equal((0.06f, 20f), (cam.shakeAmount, cam.shakePeriod));
        GunManager.StowGun(1);
        Program.Frames(1);
        Assert.Equal((0.02f, 0.3f), (cam.shakeAmount, cam.shakePeriod));
    }

    [Fact]
    public void GunIsStowedOnReleaseOrWhenThePlayerCannotMove()
    {
        Input.heldKeys.Add(KeyCode.Mouse1);
        Program.Frames(10);
        // Four phases of 10 frames each: held, unable to move, able again, released. The gun
        // disappears in the second and fourth phases, each sending one StowGun.
        PlayerControl.LocalPlayer.CanMove = false;
        Program.Frames(10);
        Assert.Empty(GunManager.guns);
        PlayerControl.LocalPlayer.CanMove = true;
        Program.Frames(10);
        Assert.NotEmpty(GunManager.guns);
        Input.heldKeys.Clear();
        Program.Frames(10);
        Assert.Empty(GunManager.guns);
        Assert.Equal(2, CallIds.Count(id => id == (byte)CustomRPC.StowGun));
    }

    [Fact]
    public void GhostBulletKillsWithoutSnapping()
    {
        StartAsGhost();
        Input.heldKeys.Add(KeyCode.Mouse1);
        // The loop runs at most 60 frames. MurderPlayer moves the killer to the victim, so player
        // 0 still at (0, 0) shows the ghost was not moved. The RPC's bullet id, read after victim
        // byte 1, is gone from bullets.
        for (var i = 0; i < 60 && !Program.Other.Data.IsDead; i++) Program.Frames(1);
        Assert.True(Program.Other.Data.IsDead);
        Assert.Equal("(0.00, 0.00)", PlayerControl.LocalPlayer.GetTruePosition().ToString());
        var murder = new MessageReader(AmongUsClient.Instance.SentRpcs.Last(rpc => rpc.CallId == (byte)CustomRPC.BulletMurderPlayer).Data);
        Assert.Equal(1, murder.ReadByte());
        Assert.DoesNotContain(murder.ReadInt32(), GunManager.bullets.Keys);
    }

    [Fact]
    public void OwnBulletsExpireAfterHalfASecond()
    {
        Input.heldKeys.Add(KeyCode.Mouse1);
        Program.Frames(7);
        Input.heldKeys.Clear();
        Program.Frames(20);
        Assert.NotEmpty(GunManager.bullets);
        Program.Frames(20);
        Assert.Empty(GunManager.bullets);
        Assert.Contains((byte)CustomRPC.DestroyBullet, CallIds);
    }

    [Fact]
    public void ReceivedRpcsApplyAsTheSenderApplied()
    {
        StartAsGhost();
        // Each Rpc call applies locally and records its message. After the clear, player 1 is
        // revived so that the replayed BulletMurderPlayer for bullet 8 must kill it again.
        GunManager.RpcHoldGun(1, new Vector2(2, 1), 30);
        GunManager.RpcFireBullet(7, 1, new Vector2(2, 1), 200, new Vector3(1, -1));
        GunManager.RpcFireBullet(8, 0, new Vector2(0, 0), 0, new Vector3(0, 0));
        GunManager.RpcBulletMurderPlayer(1, 8);
        var sent = State();
        ClearAllThings.Clear();
        Program.Other.Data.IsDead = false;
        AmongUsClient.Instance.SentRpcs.ForEach(Program.Deliver);
        Assert.Equal(sent, State());

        AmongUsClient.Instance.SentRpcs.Clear();
        // The stow and destroy messages are recorded before the gun and bullet exist, so
        // delivering them must remove what HoldGun and FireBullet just made.
        GunManager.RpcStowGun(1);
        GunManager.RpcDestroyBullet(7);
        GunManager.HoldGun(1, new Vector2(2, 1), 30);
        GunManager.FireBullet(7, 1, new Vector2(2, 1), 200, new Vector3(1, -1));
        AmongUsClient.Instance.SentRpcs.ForEach(Program.Deliver);
        Assert.Empty(GunManager.guns);
        Assert.Empty(GunManager.bullets);
    }

    [Fact]
    public void OtherCallIdsAndMissingGunsOrBulletsChangeNothing()
    {
        GunManager.HoldGun(1, new Vector2(2, 0), 0);
        GunManager.FireBullet(7, 1, new Vector2(2, 0), 0, new Vector3(0, 0));
        var hold = new MessageWriter();
        hold.Write((byte)0);
        hold.Write(0f);
        hold.Write(0f);
        hold.Write(0f);
        // Call ids 61 and 67 with a payload naming player 0 must not create a gun for it. The
        // misses that follow must leave gun 1, bullet 7 and player 1 untouched.
        Program.Other.HandleRpc(61, new MessageReader(hold.ToByteArray()));
        Program.Other.HandleRpc(67, new MessageReader(hold.ToByteArray()));
        GunManager.StowGun(0);
        GunManager.DestroyBullet(8);
        var murder = new MessageWriter();
        murder.Write((byte)1);
        murder.Write(8);
        AmongUsClient.Instance.GameState = InnerNetClient.GameStates.Started;
        Program.Other.HandleRpc((byte)CustomRPC.BulletMurderPlayer, new MessageReader(murder.ToByteArray()));
        Assert.False(Program.Other.Data.IsDead);
        Assert.Equal(new byte[] { 1 }, GunManager.guns.Keys);
        Assert.Equal(new[] { 7 }, GunManager.bullets.Keys);
    }

    [Fact]
    public void IntroMeetingAndGameEndClearEverything()
    {
        // Starting the intro, starting a meeting and rejoining from the end screen must each
        // remove every gun and bullet.
        foreach (var clear in new Action[] { () => new IntroCutscene.CoBegin__d().MoveNext(), () => new GameObject().AddComponent<MeetingHud>().Start(), () => new GameObject().AddComponent<EndGameManager>().CoJoinGame() })
        {
            GunManager.HoldGun(1, new Vector2(2, 0), 0);
            GunManager.FireBullet(7, 1, new Vector2(2, 0), 0, new Vector3(0, 0));
            clear();
            Assert.Empty(GunManager.guns);
            Assert.Empty(GunManager.bullets);
        }
    }
}
