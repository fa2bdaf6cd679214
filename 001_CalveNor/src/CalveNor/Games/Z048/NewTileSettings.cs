/*
 * Turns per-difficulty tile-spawn tuning into yes/no and value decisions, each from a draw of the
 * caller's System.Random. Each method draws at most once, and only when its difficulty check
 * passes, so which calls are made and in what order shapes the shared random sequence. GetAValue
 * splits one uniform draw into bands: up to fourProb, up to fourProb + eightProb, and the rest.
 */
using System;
using UnityEngine;

namespace CalveNor.Games.Z048
{
    public class NewTileSettings
    {
        public NPlayers.Difficulty difficulty;
        public float fourProb;
        public float eightProb;
        public float justRandomProb;
        //these two are usedonly when the difficulty is really extreme
        public float diffMoreExtremeProb;
        public float diffXMoreExtremeProb;
        public bool doubleLookahead;

        public override string ToString() => difficulty.ToString();

        public double GetWeightProb4() => fourProb;

        public double GetWeightProb8() => eightProb;

        public bool GetDiffMoreExtreme(System.Random rand)
        {
            bool diffMoreExtreme = false;
            // Only difficulties other than easy, normal and hard draw a number; those three always
            // return false and leave the Random untouched.
            if (difficulty != NPlayers.Difficulty.easy && difficulty != NPlayers.Difficulty.normal &&
                difficulty != NPlayers.Difficulty.hard)
            {
                double r2 = rand.NextDouble();
                if (r2 < diffMoreExtremeProb)
                    diffMoreExtreme = true;
            }

            return diffMoreExtreme;
        }

        public bool GetDiffXMoreExtreme(System.Random rand)
        {
            bool diffXMoreExtreme = false;
            // Same test as GetDiffMoreExtreme, but veryHard is also excluded, so this path needs a
            // difficulty past veryHard.
            if (difficulty != NPlayers.Difficulty.easy && difficulty != NPlayers.Difficulty.normal &&
                difficulty != NPlayers.Difficulty.hard && difficulty != NPlayers.Difficulty.veryHard)
            {
                double r3 = rand.NextDouble();
                if (r3 < diffXMoreExtremeProb)
                    diffXMoreExtreme = true;
            }

            return diffXMoreExtreme;
        }

        public int GetAValue(System.Random rand)
        {
            int a = 0;
            //this is like for normal
            if (difficulty == NPlayers.Difficulty.easy || difficulty == NPlayers.Difficulty.normal ||
                difficulty == NPlayers.Difficulty.hard || difficulty == NPlayers.Difficulty.veryHard ||
                difficulty == NPlayers.Difficulty.extreme)
            {
                double aValueProb = rand.NextDouble();
                bool add4 = false;
                // Uses <=, so a draw exactly equal to fourProb still falls in the first band.
                // Example with fourProb 0.1 and eightProb 0.05: a draw of 0.08 gives 2, 0.12 gives
                // 3, 0.5 gives 0.
                if (aValueProb <= fourProb)
                    add4 = true;

                bool add8 = false;
                if (!add4)
                {
                    if (aValueProb <= fourProb + eightProb)
                    {
                        add8 = true;
                    }
                }

                if (add4)
                    a = 2;
                else
                {
                    if (add8)
                    {
                        a = 3;
                    }
                }
            }

            // Stays 0 when the draw lands above both bands, and for any difficulty outside the
            // five listed, where no draw is made.
            return a;
        }

        public bool GetJustRandom(System.Random rand)
        {
            bool r2p = false;
            //this is like for normal
            if (difficulty == NPlayers.Difficulty.easy || difficulty == NPlayers.Difficulty.normal ||
                difficulty == NPlayers.Difficulty.hard || difficulty == NPlayers.Difficulty.veryHard ||
                difficulty == NPlayers.Difficulty.extreme)
            {
                double r2 = rand.NextDouble();
                // Strict <, so a justRandomProb of 0 never returns true.
                if (r2 < justRandomProb)
                {
                    r2p = true;
                }
            }

            return r2p;
        }
    }
}
