// Stand-in for Unity.Mathematics: the 16-bit half type and the math conversions between it and float.
using System;

namespace Unity.Mathematics
{
	public struct half
	{
		public ushort value;
	}

	public static class math
	{
		public static uint f32tof16(float x)
		{
			return BitConverter.HalfToUInt16Bits((Half)x);
		}

		public static float f16tof32(uint x)
		{
			return (float)BitConverter.UInt16BitsToHalf((ushort)x);
		}
	}
}
