/*
 * MonoBehaviour holding three pile groups as arrays of game, target and free piles, kept in public
 * serialized fields that Unity can assign in the inspector.
 */
using UnityEngine;

namespace CalveNor.TwoPlayers.Freecell
{
    [Il2CppDummyDll.Token(Token = "0x2000635")]
    public class PileLayout : MonoBehaviour
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x18")]
        [Il2CppDummyDll.Token(Token = "0x4001FB9")]
        public GamePile[] gamePiles;

        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x4001FBA")]
        public TargetPile[] targetPiles;

        [Il2CppDummyDll.FieldOffset(Offset = "0x28")]
        [Il2CppDummyDll.Token(Token = "0x4001FBB")]
        public FreePile[] freePiles;
    }
}
