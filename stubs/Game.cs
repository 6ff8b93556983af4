// Stand-in for the game's own classes (its global namespace and InnerNet): the members that src/ calls, and what the host sets.
using System.Collections;
using System.Collections.Generic;
using Hazel;
using InnerNet;
using UnityEngine;

public class TextRenderer : MonoBehaviour
{
    public string Text;
}

public class VersionShower : MonoBehaviour
{
    public TextRenderer text;
    public void Start() { }
}

public class HudManager : MonoBehaviour
{
    public void Start() { }
    public void Update() { }
}

public class MeetingHud : MonoBehaviour
{
    public void Start() { }
}

public class EndGameManager : MonoBehaviour
{
    public IEnumerator CoJoinGame() => null;
}

public class IntroCutscene : MonoBehaviour
{
    public class CoBegin__d
    {
        public bool MoveNext() => false;
    }
}

public class FollowerCamera : MonoBehaviour
{
    public float shakeAmount = 0.02f, shakePeriod = 0.3f;
}

public class GameData
{
    public class PlayerInfo
    {
        public bool IsDead, Disconnected;
    }
}

public class PlayerPhysics : MonoBehaviour
{
    public Rigidbody2D body;
    public void SnapTo(Vector2 position) => transform.position = position;
}

public class PlayerControl : MonoBehaviour
{
    public static PlayerControl LocalPlayer;
    public static List<PlayerControl> AllPlayerControls = new List<PlayerControl>();
    public byte PlayerId;
    public uint NetId;
    public GameData.PlayerInfo Data;
    public bool CanMove;
    public PlayerPhysics MyPhysics;

    public Vector2 GetTruePosition() => transform.position;

    public void MurderPlayer(PlayerControl target)
    {
        target.Data.IsDead = true;
        MyPhysics.SnapTo(target.GetTruePosition());
    }

    /// <summary>
    /// Does nothing here, whereas the game's own HandleRpc acts on the game's built-in call ids.
    /// </summary>
    public void HandleRpc(byte HKHMBLJFLMC, MessageReader ALMCIJKELCP) { }
}

public class AmongUsClient : InnerNetClient
{
    public static AmongUsClient Instance;
    public readonly List<(uint NetId, byte CallId, byte[] Data)> SentRpcs = new List<(uint, byte, byte[])>();
    private (uint NetId, byte CallId) rpc;

    /// <summary>
    /// Returns a fresh writer and remembers the target, and FinishRpcImmediately stores the bytes
    /// in SentRpcs; the game's client sends them instead.
    /// </summary>
    public MessageWriter StartRpcImmediately(uint targetNetId, byte callId, SendOption option, int targetClientId = -1)
    {
        rpc = (targetNetId, callId);
        return new MessageWriter();
    }

    public void FinishRpcImmediately(MessageWriter msg) => SentRpcs.Add((rpc.NetId, rpc.CallId, msg.ToByteArray()));
}

namespace InnerNet
{
    public class InnerNetClient : MonoBehaviour
    {
        public enum GameStates { NotJoined, Joined, Started, Ended }
        public GameStates GameState;
    }
}
