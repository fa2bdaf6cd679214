using CalveNor.TwoPlayers.TapMatch.Levels.View.Powers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace CalveNor.TwoPlayers.TapMatch.Tutorials
{
	/// <summary>
	/// A tap area a tutorial lays over the board or a power button: while it takes raycasts, a tap on it runs OnClicked.
	/// </summary>
	internal class ButtonClickInterceptor : MonoBehaviour, IPointerClickHandler
	{
		internal bool raycastTarget;

		internal UnityEvent OnClicked = new UnityEvent();

		// The plays left of the power whose button this covers.
		internal int PowerCount
		{
			get
			{
				return this.GetComponent<PowerView>().power.availablePlays;
			}
			set
			{
				this.GetComponent<PowerView>().power.availablePlays = value;
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (this.raycastTarget)
			{
				this.OnClicked.Invoke();
			}
		}
	}
}
