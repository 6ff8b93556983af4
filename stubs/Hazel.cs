// Stand-in for Hazel, the game's networking library: messages written and read as little-endian bytes.
using System.IO;

namespace Hazel
{
    public enum SendOption : byte { None, Reliable }

    public class MessageWriter
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        public MessageWriter() { writer = new BinaryWriter(stream); }
        public void Write(int value) => writer.Write(value);
        public void Write(byte value) => writer.Write(value);
        public void Write(float value) => writer.Write(value);
        public byte[] ToByteArray() => stream.ToArray();
    }

    public class MessageReader
    {
        private readonly BinaryReader reader;

        public MessageReader(byte[] buffer) { reader = new BinaryReader(new MemoryStream(buffer)); }
        public int ReadInt32() => reader.ReadInt32();
        public byte ReadByte() => reader.ReadByte();
        public float ReadSingle() => reader.ReadSingle();
    }
}
