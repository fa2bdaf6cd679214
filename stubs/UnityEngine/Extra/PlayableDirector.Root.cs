// Stand-in for PlayableDirector's playback: the time on the timeline and whether it plays.
namespace UnityEngine.Playables
{
	public partial class PlayableDirector
	{
		bool playing;

		public double time { get; set; }

		public void Play() => playing = true;
	}
}
