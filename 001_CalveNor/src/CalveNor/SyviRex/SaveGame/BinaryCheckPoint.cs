/*
 * Wraps a byte array as a save checkpoint: Create captures whatever a BinaryWriter callback
 * writes, Restore replays the bytes to a BinaryReader callback and returns its result, and Base64
 * conversion moves the bytes to and from text. Version is only set by the constructors that take
 * it, so Create and FromBase64String leave it null.
 */
using System;
using System.IO;
using CalveNor.SyviRex.SaveGame;

namespace CalveNor.SyviRex.SaveGame
{
    public partial class BinaryCheckPoint
    {
        private readonly byte[] checkpointData;

        public BinaryCheckPoint(byte[] checkpointData)
        {
            // Keeps the caller's array, not a copy, so later writes to it change this checkpoint;
            // the offset constructor passes a copied slice.
            this.checkpointData = checkpointData;
        }

        /// <summary>
        /// version names the writer of the data, kept beside it.
        /// </summary>
        public BinaryCheckPoint(string version, byte[] checkpointData) : this(checkpointData)
        {
            Version = version;
        }

        public BinaryCheckPoint(string version, byte[] buffer, int offset, int count) : this(version, buffer.AsSpan(offset, count).ToArray())
        {
        }

        public string Version { get; }

        /// <summary>
        /// The saved bytes, read from the start.
        /// </summary>
        public MemoryStream Data => new MemoryStream(checkpointData, false);
        
        public static BinaryCheckPoint Create(Action<BinaryWriter> writeAction)
        {
            using var memory = new MemoryStream();
            using var writer = new BinaryWriter(memory);
            writeAction(writer);
            // Flushes before ToArray so every written byte is in the memory stream.
            writer.Flush();
            
            return new BinaryCheckPoint(memory.ToArray());
        }

        public static BinaryCheckPoint FromBase64String(string str) =>  new BinaryCheckPoint(Convert.FromBase64String(str));

        /// <summary>
        /// This can likely return a *large* string.
        /// </summary>
        public string ToBase64String()
        {
            return Convert.ToBase64String(this.checkpointData);
        }

        public bool Restore(Func<BinaryReader, bool> readAction)
        {
            using var reader = new BinaryReader(new MemoryStream(checkpointData));
            return readAction(reader);
        }
    }
}
