/*
 * Serializable AI tuning data: two float lists, ChanceToJumpOut and DistanceToStopJumping, plus
 * MinDelay, MaxDelay and DifficultyStep, all filled through serialization.
 */
using System;
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    [Il2CppDummyDll.Token(Token = "0x20004FB")]
    [Serializable]
    public class AIData
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x400187F")]
        public List<float> ChanceToJumpOut;

        [Il2CppDummyDll.FieldOffset(Offset = "0x28")]
        [Il2CppDummyDll.Token(Token = "0x4001880")]
        public List<float> DistanceToStopJumping;

        // The AI's delay range, shortened by DifficultyStep per difficulty level.
        public float MinDelay;
        public float MaxDelay;
        public float DifficultyStep;
    }
}
