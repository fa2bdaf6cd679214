using System;

namespace CalveNor.NPlayers.CardParty.Core
{
   /// <summary>
   /// Value identity for a player: two ids are equal exactly when their indices match, so the index
   /// alone serves as hash and text form.
   /// </summary>
   public readonly struct CpPlayerId : IEquatable<CpPlayerId>
   {
      public readonly int Index;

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

      public override int GetHashCode()
      {
         // The index is its own hash, so ids with distinct indices never collide in a hash set.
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
   }
}
