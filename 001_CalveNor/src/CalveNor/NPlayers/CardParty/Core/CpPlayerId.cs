/*
 * Wraps a seat index as a value type. Equality, hashing and the string form all use only that
 * index. Its arithmetic yields raw ints for the player list to wrap, and it has a one-byte binary
 * form.
 */
using System;

namespace CalveNor.NPlayers.CardParty.Core
{
   public readonly struct CpPlayerId : IEquatable<CpPlayerId>
   {
      public readonly int Index;

      // Computer seats by index
      public const int Bot1 = 1, Bot2 = 2, Bot3 = 3, Bot4 = 4;

      /// <summary>
      /// There is no range check, so any int, including a negative one, becomes an id.
      /// </summary>
      public static CpPlayerId FromIndex(int index)
      {
         return new CpPlayerId(index);
      }

      private CpPlayerId(int index)
      {
         Index = index;
      }

      public bool Equals(CpPlayerId other)
      {
         return Index == other.Index;
      }

      public override bool Equals(object obj)
      {
         return obj is CpPlayerId other && Equals(other);
      }

      /// <summary>
      /// The hash equals the index, which matches Equals comparing indices only.
      /// </summary>
      public override int GetHashCode()
      {
         return Index;
      }

      public static bool operator ==(CpPlayerId left, CpPlayerId right)
      {
         return left.Equals(right);
      }

      public static bool operator !=(CpPlayerId left, CpPlayerId right)
      {
         return !left.Equals(right);
      }

      public override string ToString()
      {
         return Index.ToString();
      }

      // A random seat; the player list's int indexer wraps it to the table's size.
      public static CpPlayerId Random => new CpPlayerId(UnityEngine.Random.Range(0, CpPlayerList.MaxPlayerCount));

      public static explicit operator CpPlayerId(int index) => new CpPlayerId(index);

      // Sums are plain seat numbers, which the player list's int indexer wraps around the table.
      public static int operator +(CpPlayerId id, CpPlayerId other) => id.Index + other.Index;

      /// <summary>
      /// Reverse subtracts 1 and every other direction adds 1. For example, seat 3 going forward
      /// gives 4, and seat 0 in reverse gives -1.
      /// </summary>
      public static int operator +(CpPlayerId id, CpPlayDirection direction) => id.Index + (direction == CpPlayDirection.Reverse ? -1 : 1);

      public static CpPlayerId Read(System.IO.BinaryReader reader) => new CpPlayerId(reader.ReadByte());

      /// <summary>
      /// The cast to byte keeps only the low 8 bits under the default unchecked arithmetic, so only
      /// indices 0–255 come back unchanged through Read.
      /// </summary>
      public void Write(System.IO.BinaryWriter writer) => writer.Write((byte)Index);
   }
}
