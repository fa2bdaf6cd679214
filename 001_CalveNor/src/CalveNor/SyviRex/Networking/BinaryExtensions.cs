/*
 * Binary helpers for the network format. Varints use .NET's 7-bit integer encoding. A nullable
 * value is written as a presence flag, followed by the value only when the flag is true. The
 * nullable read passes on failure through Result.
 */
using System;
using System.IO;
using CalveNor.NPlayers.CardParty.Core;
using CalveNor.SyviRex.Functional;

namespace CalveNor.SyviRex.Networking
{
	public static class BinaryExtensions
	{
		public static void WriteVarint(this BinaryWriter writer, int value) => writer.Write7BitEncodedInt(value);

		public static int ReadVarint(this BinaryReader reader) => reader.Read7BitEncodedInt();

		/// <summary>
		/// The write delegate must match the read delegate that ReadNullable is given for the same
		/// field.
		/// </summary>
		public static void WriteNullable<T>(this BinaryWriter writer, T? value, Action<T, BinaryWriter> write) where T : struct
		{
			writer.Write(value.HasValue);
			if (value.HasValue) { write(value.Value, writer); }
		}

		public static Result<T?> ReadNullable<T>(this BinaryReader reader, Func<BinaryReader, Result<T>> read) where T : struct
		{
			// A false flag means no value follows, so nothing more is read.
			if (!reader.ReadBoolean()) { return (T?)null; }
			Result<T> result = read(reader);
			// A failed inner read comes back as a failure of the nullable type.
			return result.IsFailure ? result.ForwardFailure<T?>() : (T?)result.Data;
		}

		// Null when the stream ends first
		public static byte[] ReadByteLength(this BinaryReader reader, int length)
		{
			byte[] bytes = reader.ReadBytes(length);
			// ReadBytes returns fewer bytes at the stream's end. For example, asking for 8 with 5
			// left gives 5, so this returns null.
			return bytes.Length == length ? bytes : null;
		}

		/// <summary>
		/// A null name is written as an empty string.
		/// </summary>
		public static void WriteCpUnregisteredName(this CpPlayer player, int index, BinaryWriter writer) => writer.Write(player.Name ?? "");

		public static Result<string> ReadCpPlayerName(this BinaryReader reader, CpPlayerId id, CpPlayerKind kind, int namingIndex) => reader.ReadString();
	}
}
