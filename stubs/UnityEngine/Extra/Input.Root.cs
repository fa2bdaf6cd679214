// Stand-in for UnityEngine.Input.GetKeyUp: a key held at the end of the last frame and no longer held.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Input
	{
		static readonly HashSet<KeyCode> keysHeldLastFrame = new HashSet<KeyCode>();
		static readonly bool keysHeldTracked = TrackKeysHeld();

		static bool TrackKeysHeld()
		{
			PlayerLoop.FrameEnd += () =>
			{
				keysHeldLastFrame.Clear();
				keysHeldLastFrame.UnionWith(keysHeld);
			};
			return true;
		}

		public static bool GetKeyUp(KeyCode key) => keysHeldLastFrame.Contains(key) && !keysHeld.Contains(key);
	}
}
