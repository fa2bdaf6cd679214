/*
 * Lets a touched object react when a touch begins and ends.
 */
namespace CalveNor.NPlayers.DotsBoxes
{
	// Namespace: CalveNor.NPlayers.DotsBoxes
	public interface ITouchable
	{
		// Methods

		void OnTouchBegin();

		void OnTouchEnd();
	}
}
