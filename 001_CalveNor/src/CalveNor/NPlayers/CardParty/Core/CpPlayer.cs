/*
 * Holds a card-party player's id, kind, name and hand, and converts them to and from the binary
 * form exchanged with the host. Write emits the seat index as a varint, then the kind, then the
 * name, and then the hand only when ReceivingHands allows it. Read takes that first varint as the
 * naming index, so the caller must already know the id. Errors come back as Result failures rather
 * than exceptions, and the first failure stops reading.
 */
using System.Collections.Generic;
using System.IO;
using CalveNor.SyviRex.Functional;
using CalveNor.SyviRex.Networking;

namespace CalveNor.NPlayers.CardParty.Core
{
   public partial class CpPlayer
   {
      public readonly CpPlayerId Id;
      public readonly CpPlayerKind Kind;
      public readonly string Name;

      /// <summary>
      /// Internal cards where the player has complete knowledge of their suit/rank. 
      /// 
      /// When receiving game updates or game states from the host, X rank/suit data will be updated when X cards are revealed to this player.
      /// 
      /// However, X cards that are left hidden will still share the same reference.
      /// </summary>
      public readonly List<CpCard> Hand;

      /// <summary>
      /// A first rank byte with this value marks a card the receiving player cannot see.
      /// </summary>
      private const byte NullIdBinaryValue = 255;

      public override string ToString()
      {
         return Id.ToString();
      }

      /// <summary>
      /// Writes the seat index as a varint. CpPlayerId.Write uses a single byte instead, so the two
      /// forms cannot be mixed on one stream.
      /// </summary>
      public static void WriteId(CpPlayerId id, BinaryWriter writer)
      {
         writer.WriteVarint(id.Index);
      }

      public static void WriteNullableId(CpPlayerId? id, BinaryWriter writer)
      {
         writer.WriteNullable(id, WriteId);
      }

      public static Result<CpPlayerId> ReadId(BinaryReader reader)
      {
         int index = reader.ReadVarint();
         // A negative index, for example -1, is returned as a failure rather than turned into an
         // id.
         bool hasLobbyMemberData = index >= 0;
         if (!hasLobbyMemberData)
         {
            return Result<CpPlayerId>.Failure(Result.Error("Requires lobby member data to be transmitted."));
         }

         return Result<CpPlayerId>.Success(CpPlayerId.FromIndex(index));
      }

      public static Result<CpPlayerId?> ReadNullableId(BinaryReader reader)
      {
         return reader.ReadNullable(ReadId);
      }

      /// <summary>
      /// The id comes from the caller; the stream's first varint is used only to look up the name.
      /// </summary>
      public static Result<CpPlayer> Read(BinaryReader reader, CpPlayerId id)
      {
         int namingIndex = reader.ReadVarint();

         byte[] kindBytes = reader.ReadByteLength(CpPlayerKind.ByteLength);
         if (kindBytes == null)
         {
            return Result<CpPlayer>.Failure(Result.Error("Failed to read kind."));
         }

         Result<CpPlayerKind> kind = CpPlayerKind.ReadKind(kindBytes);
         if (kind.IsFailure)
         {
            return kind.ForwardFailure<CpPlayer>();
         }

         // Only Major and Spectator pass; any other parsed kind fails with the id and kind in the
         // message.
         if (!ValidateKind(kind.Data))
         {
            return Result<CpPlayer>.Failure(Result.Error($"Player [PlayerId:{id}, Kind:{kind.Data}] kind value is invalid or not allowed."));
         }

         Result<string> playerName = reader.ReadCpPlayerName(id, kind.Data, namingIndex);
         if (playerName.IsFailure)
         {
            return playerName.ForwardFailure<CpPlayer>();
         }

         var list = new List<CpCard>();
         // Cards run to the end of the stream: the remaining byte count is divided by the size of
         // one rank-plus-suit pair. If a pair took 2 bytes and 7 bytes remained, 3 cards are read
         // and the extra byte stays unread. An empty remainder gives an empty hand.
         long cardLength = (reader.BaseStream.Length - reader.BaseStream.Position) / (CpCard.RankBytesLength + CpCard.SuitBytesLength);
         for (int i = 0; i < cardLength; i++)
         {
            byte[] rankBytes = reader.ReadByteLength(CpCard.RankBytesLength);
            if (rankBytes == null)
            {
               return Result<CpPlayer>.Failure(Result.Error("Failed to read rank."));
            }

            byte[] suitBytes = reader.ReadByteLength(CpCard.SuitBytesLength);
            if (suitBytes == null)
            {
               return Result<CpPlayer>.Failure(Result.Error("Failed to read suit."));
            }

            // The suit bytes were read first, so the stream stays aligned on the next pair even
            // when this card is skipped.
            if (rankBytes[0] == NullIdBinaryValue)
            {
               list.Add(CpCard.ForHiddenUse);
               continue;
            }

            Result<CpCard> card = CpCard.ReadCard(rankBytes, suitBytes);
            if (card.IsFailure)
            {
               return card.ForwardFailure<CpPlayer>();
            }

            list.Add(card.Data);
         }

         return Result<CpPlayer>.Success(new CpPlayer(id, kind.Data, playerName.Data, list));
      }

      private static bool ValidateKind(CpPlayerKind kind)
      {
         return kind switch
         {
            CpPlayerKind.Major => true,
            CpPlayerKind.Spectator => true,
            _ => false
         };
      }

      public void Write(BinaryWriter writer)
      {
         writer.WriteVarint(Id.Index);

         Kind.WriteKind(writer);

         this.WriteCpUnregisteredName(Id.Index, writer);

         // With no hand written, the reader's remaining-bytes count gives zero cards, provided
         // nothing else follows in the stream.
         if (!ReceivingHands())
         {
            return;
         }

         foreach (CpCard card in Hand)
         {
            // Hidden cards are written with WriteHidden instead of Write; Read tells them apart by
            // the first rank byte.
            if (card.IsHidden)
            {
               card.WriteHidden(writer);
               continue;
            }

            card.Write(writer);
         }
      }
   }
}
