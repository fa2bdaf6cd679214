// Stand-in for Il2CppDummyDll: the metadata attributes Il2CppDumper writes (they only mark members).
using System;

namespace Il2CppDummyDll
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class TokenAttribute : Attribute
	{
		public string Token;
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class FieldOffsetAttribute : Attribute
	{
		public string Offset;
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class AddressAttribute : Attribute
	{
		public string RVA;
		public string Offset;
		public string VA;
		public string Slot;
	}
}
