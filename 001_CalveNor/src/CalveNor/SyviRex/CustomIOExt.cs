using System;
using System.IO;
using System.Text;

namespace CalveNor.SyviRex
{
	public static class CustomIOExt
	{
		// The writer's bytes are handed on with their count (the buffer may be longer)
		public static void WriteToMemoryStream(Action<BinaryWriter> write, Action<ArraySegment<byte>, int> read)
		{
			using MemoryStream memory = new MemoryStream();
			using BinaryWriter writer = new BinaryWriter(memory);
			write(writer);
			writer.Flush();
			read(new ArraySegment<byte>(memory.GetBuffer()), (int)memory.Length);
		}

		// The stream's bytes as Base64 text, in the given encoding
		public static string ToBase64(this MemoryStream stream, Encoding encoding) => encoding.GetString(encoding.GetBytes(Convert.ToBase64String(stream.ToArray())));

		// Base64 text bytes back to the bytes they stand for
		public static byte[] FromBase64(this byte[] base64) => Convert.FromBase64String(Encoding.ASCII.GetString(base64));
	}
}
