using System;
using System.Collections.Generic;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Writes values as bits, most significant bit first, and gives them back as Base64.
    /// AddBlock writes any width; Write writes whole bytes (bool and char take 8 bits).
    /// </summary>
    public class Base64Writer
    {
        private readonly List<byte> bytes = new List<byte>();
        private int bitCount;

        public void AddBlock(int value, int bits)
        {
            for (int i = bits - 1; i >= 0; i--)
            {
                if (bitCount % 8 == 0)
                    bytes.Add(0);
                if (((value >> i) & 1) != 0)
                    bytes[bytes.Count - 1] |= (byte)(0x80 >> (bitCount % 8));
                bitCount++;
            }
        }

        public void AddBlock(bool value, int bits) => AddBlock(value ? 1 : 0, bits);

        /// <summary>
        /// Pads with zero bits up to the next whole byte.
        /// </summary>
        public void Align()
        {
            bitCount = bytes.Count * 8;
        }

        public void Write(byte value) => AddBlock(value, 8);
        public void Write(char value) => AddBlock(value, 8);
        public void Write(bool value) => AddBlock(value ? 1 : 0, 8);
        public void Write(ushort value) => AddBlock(value, 16);
        public void Write(int value) => AddBlock(value, 32);

        public void Write(long value)
        {
            AddBlock((int)(value >> 32), 32);
            AddBlock((int)value, 32);
        }

        public string GetBase64String() => Convert.ToBase64String(bytes.ToArray());

        public override string ToString() => GetBase64String();
    }

    /// <summary>
    /// Reads back what Base64Writer wrote, in the same widths.
    /// </summary>
    public class Base64Reader
    {
        private readonly byte[] data;
        private int bitPos;

        public Base64Reader(string base64)
        {
            data = Convert.FromBase64String(base64);
        }

        public static Base64Reader Create(string base64) => new Base64Reader(base64);

        public bool AtEOF => bitPos >= data.Length * 8;
        public bool DidFinish => AtEOF;

        public int GetBlock(int bits)
        {
            int value = 0;
            for (int i = 0; i < bits; i++, bitPos++)
                value = (value << 1) | ((data[bitPos / 8] >> (7 - bitPos % 8)) & 1);
            return value;
        }

        public int PeekByte()
        {
            int value = GetBlock(8);
            bitPos -= 8;
            return value;
        }

        public char Peek() => (char)PeekByte();
        public char peek => Peek();

        public byte ReadByte() => (byte)GetBlock(8);
        public ushort ReadUshort() => (ushort)GetBlock(16);
        public int ReadInt() => GetBlock(32);
        public int NextInt() => ReadInt();
        public bool NextBool() => GetBlock(8) != 0;
        public long NextLong() => ((long)GetBlock(32) << 32) | (uint)GetBlock(32);

        /// <summary>
        /// Reads one byte, which must be c.
        /// </summary>
        public void ExpectAndRead(char c)
        {
            char read = (char)ReadByte();
            if (read != c)
                throw new FormatException($"Expected '{c}' but read '{read}'");
        }
    }
}
