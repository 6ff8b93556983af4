/*
 * Drives the mod through scripted scenes outside the game. SetUp builds player 0 at the origin and
 * player 1 two units to the right, and Main holds or releases the right mouse button, changes the
 * game state and injects RPCs. Report prints guns, bullets, deaths, the shooter's position and the
 * camera shake after each scene. Frames advances time by 1/60 s per frame. Report empties
 * SentRpcs, so each report counts only the RPCs sent since the previous one.
 */
using System;
using System.Linq;
using BelvoLia;
using Hazel;
using InnerNet;
using UnityEngine;

public static class Program
{
    public static readonly HudManager Hud = new GameObject().AddComponent<HudManager>();
    public static PlayerControl Other;

    public static void SetUp()
    {
        AmongUsClient.Instance = new GameObject().AddComponent<AmongUsClient>();
        AmongUsClient.Instance.GameState = InnerNetClient.GameStates.Joined;
        Camera.main = new GameObject().AddComponent<Camera>();
        Camera.main.gameObject.AddComponent<FollowerCamera>();
        // Emptied before Player adds to it, so players from an earlier run cannot linger and match
        // a NetId first in Deliver.
        PlayerControl.AllPlayerControls.Clear();
        PlayerControl.LocalPlayer = Player(0, new Vector2(0, 0));
        Other = Player(1, new Vector2(2, 0));
        Input.heldKeys.Clear();
        // With the camera at the origin, ScreenToWorldPoint maps this to ((1160 - 960) / 100, (540
        // - 540) / 100) = (2, 0), exactly where player 1 stands.
        Input.mousePosition = new Vector3(1160, 540);
        ClearAllThings.Clear();
    }

    /// <summary>
    /// NetId is 100 + id, so ids 0 and 1 give 100 and 101. The 80×100 texture gives
    /// SpriteRenderer.bounds a 0.8 × 1.0 box centred on the position.
    /// </summary>
    public static PlayerControl Player(byte id, Vector2 position)
    {
        var go = new GameObject();
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { texture = new Texture2D(80, 100) };
        var pc = go.AddComponent<PlayerControl>();
        pc.PlayerId = id;
        pc.NetId = 100u + id;
        pc.Data = new GameData.PlayerInfo();
        pc.CanMove = true;
        pc.MyPhysics = go.AddComponent<PlayerPhysics>();
        pc.MyPhysics.body = go.AddComponent<Rigidbody2D>();
        PlayerControl.AllPlayerControls.Add(pc);
        return pc;
    }

    public static void Frames(int count)
    {
        for (var i = 0; i < count; i++)
        {
            Time.deltaTime = 1 / 60f;
            // Bodies move before the HUD update, so that update sees this frame's positions.
            Physics2D.Simulate(Time.deltaTime);
            Hud.Update();
        }
    }

    /// <summary>
    /// Plays one recorded RPC as if it had been received; the tuple has the shape of a SentRpcs
    /// entry, and First throws when no player has that NetId.
    /// </summary>
    public static void Deliver((uint NetId, byte CallId, byte[] Data) rpc)
    {
        PlayerControl.AllPlayerControls.First(pc => pc.NetId == rpc.NetId).HandleRpc(rpc.CallId, new MessageReader(rpc.Data));
    }

    private static void Report(string step)
    {
        var sent = AmongUsClient.Instance.SentRpcs.GroupBy(rpc => (CustomRPC)rpc.CallId).Select(g => $"{g.Key} x{g.Count()}");
        var cam = Camera.main.GetComponent<FollowerCamera>();
        Console.WriteLine(step);
        Console.WriteLine($"  guns held by: [{string.Join(", ", GunManager.guns.Keys)}], bullets in flight: {GunManager.bullets.Count}, RPCs sent: [{string.Join(", ", sent)}]");
        Console.WriteLine($"  dead: [{string.Join(", ", PlayerControl.AllPlayerControls.Where(pc => pc.Data.IsDead).Select(pc => pc.PlayerId))}], shooter at {PlayerControl.LocalPlayer.GetTruePosition()}, camera shake {cam.shakeAmount} / {cam.shakePeriod}");
        AmongUsClient.Instance.SentRpcs.Clear();
    }

    public static void Main()
    {
        SetUp();
        var version = new GameObject().AddComponent<VersionShower>();
        version.text = version.gameObject.AddComponent<TextRenderer>();
        version.text.Text = "v1.0";
        new TemplatePlugin().Load();

        version.Start();
        Console.WriteLine($"Version label: {version.text.Text}");
        Hud.Start();
        Console.WriteLine($"Sprites: gun {ResourceManager.gun.width}x{ResourceManager.gun.height}, bullet {ResourceManager.bullet.width}x{ResourceManager.bullet.height}");

        Input.heldKeys.Add(KeyCode.Mouse1);
        Frames(20);
        Report("Lobby, right button held over player 1 for 1/3 s:");
        Input.heldKeys.Remove(KeyCode.Mouse1);
        Frames(40);
        Report("Button released, 2/3 s later:");

        AmongUsClient.Instance.GameState = InnerNetClient.GameStates.Started;
        Input.heldKeys.Add(KeyCode.Mouse1);
        Frames(20);
        Report("Game started, player 0 alive, button held:");
        // Once the game has started, the tests expect only a dead local player to get a gun; the
        // loop steps single frames until player 1 is marked dead.
        PlayerControl.LocalPlayer.Data.IsDead = true;
        while (!Other.Data.IsDead) Frames(1);
        Report("Player 0 dead, shooting as a ghost until player 1 is hit:");
        Input.heldKeys.Remove(KeyCode.Mouse1);
        Frames(40);
        Report("Button released:");

        // Fields follow HoldGun's arguments: player id 1, position (2, 0), angle 180.
        var hold = new MessageWriter();
        hold.Write((byte)1);
        hold.Write(2f);
        hold.Write(0f);
        hold.Write(180f);
        Deliver((Other.NetId, (byte)CustomRPC.HoldGun, hold.ToByteArray()));
        // Fields follow FireBullet's arguments: bullet id 42, owner 1, position (2, 0), angle 180,
        // velocity (0, 0).
        var fire = new MessageWriter();
        fire.Write(42);
        fire.Write((byte)1);
        fire.Write(2f);
        fire.Write(0f);
        fire.Write(180f);
        fire.Write(0f);
        fire.Write(0f);
        Deliver((Other.NetId, (byte)CustomRPC.FireBullet, fire.ToByteArray()));
        Frames(1);
        Report("HoldGun and FireBullet received from player 1's client:");

        new GameObject().AddComponent<MeetingHud>().Start();
        Frames(1);
        Report("Meeting called:");
    }
}
