// Stand-in for Reactor, the game's modding API: the plug-in side, object and sprite helpers, and PNG loading.
using System;
using System.Buffers.Binary;
using UnityEngine;

namespace Reactor
{
    public class ReactorPlugin
    {
        public const string Id = "reactor";
    }

    public enum PluginSide { ClientOnly }

    [AttributeUsage(AttributeTargets.Class)]
    public class ReactorPluginSide : Attribute
    {
        public PluginSide Side;
        public ReactorPluginSide(PluginSide side) { Side = side; }
    }
}

namespace Reactor.Extensions
{
    public static class UnityObjectExtensions
    {
        public static void Destroy(this UnityEngine.Object obj) => UnityEngine.Object.Destroy(obj);
    }

    public static class GUIExtensions
    {
        public static Sprite CreateSprite(this Texture2D texture) => new Sprite { texture = texture };
        public static Texture2D CreateEmptyTexture() => new Texture2D(0, 0);
    }
}

namespace Reactor.Unstrip
{
    public static class ImageConversion
    {
        /// <summary>
        /// Reads only the PNG header's width and height (big-endian, offsets 16 and 20) and decodes
        /// no pixels, unlike Unity's LoadImage.
        /// </summary>
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable)
        {
            tex.width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            tex.height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
    }
}
