using System;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    /// <summary>
    /// Ball tuning values set in the inspector.
    /// </summary>
    [Il2CppDummyDll.Token(Token = "0x20004FD")]
    [Serializable]
    public class BallData
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x400188B")]
        public float Size;

        /// <summary>
        /// MinBallHeight and MaxBallHeight form a range; nothing here checks that min is below max.
        /// </summary>
        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x400188D")]
        public float MinBallHeight;
        [Il2CppDummyDll.FieldOffset(Offset = "0x24")]
        [Il2CppDummyDll.Token(Token = "0x400188E")]
        public float MaxBallHeight;

        /// <summary>
        /// Flag controlling whether a score may count when the ball comes from below.
        /// </summary>
        [Il2CppDummyDll.FieldOffset(Offset = "0x28")]
        [Il2CppDummyDll.Token(Token = "0x400188F")]
        public bool AllowScoreFromBelow;

        // The speed the hoops come at, the start height offset and where the AI stops flapping,
        // each with its step per difficulty level.
        public float Speed;
        public float SpeedStep;
        public float HeightOffset;
        public float HeightOffsetStep;
        public float DistanceToStopJumping;
        public float DistanceToStopJumpingStep;
    }
}
