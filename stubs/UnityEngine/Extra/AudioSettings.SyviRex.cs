// Stand-in for UnityEngine.AudioSettings: the output's sample rate, which procedural audio is generated at.
namespace UnityEngine
{
	public static partial class AudioSettings
	{
		public static int outputSampleRate => 48000;
	}
}
