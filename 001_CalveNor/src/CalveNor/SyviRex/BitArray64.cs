namespace CalveNor.SyviRex
{
    /// <summary>
    /// 64 flags in one ulong. Bit 0 is kept set while any other bit is set, so it tells whether
    /// anything is held.
    /// </summary>
    public class BitArray64
    {
        private ulong bits;

        public bool Locked => (bits & 1UL) != 0;

        public int Count => System.Numerics.BitOperations.PopCount(bits);

        public bool Get(int index) => (bits & (1UL << index)) != 0;

        public void Set(int index, bool value)
        {
            if (value)
                bits |= 1UL << index;
            else
                bits &= ~(1UL << index);
            bits = (bits >> 1) != 0 ? bits | 1UL : 0UL;
        }
    }
}
