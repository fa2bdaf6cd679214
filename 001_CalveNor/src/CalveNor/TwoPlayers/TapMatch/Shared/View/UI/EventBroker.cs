/*
 * Declares two argument-less board events, plus the animation name, animator parameter name and
 * its normal-state value that views share.
 */
using System;

namespace CalveNor.TwoPlayers.TapMatch.Shared.View.UI
{
	// Board-wide notices the tile views listen to.
	internal static class EventBroker
	{
		internal static event Action Updated;

		internal static event Action TileViewCreated;
	}

	internal static class Constants
	{
		internal const string PLAY_ANIMATION = "Play";

		internal const string STATE_ANIMATOR_PARAMETER = "State";

		/// <summary>
		/// The value of the State parameter for the normal animation.
		/// </summary>
		internal const int NORMAL_ANIMATION_STATE = 0;
	}
}
