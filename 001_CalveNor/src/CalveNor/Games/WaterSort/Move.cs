/*
 * Records one pour: source and target tube, amount moved and amount revealed.
 */
using UnityEngine;
namespace CalveNor.Games.WaterSort {
    public struct Move {
        public int from, to;
        public int amount, amountRevealed;
        public override string ToString() {
            return from + " " + to + " " + amount + " " + amountRevealed;
        }
    }
}
