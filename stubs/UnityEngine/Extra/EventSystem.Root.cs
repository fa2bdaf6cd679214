// Stand-in for EventSystem.IsPointerOverGameObject: whether a UI raycast target lies under that finger (or the mouse).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public partial class EventSystem
	{
		public bool IsPointerOverGameObject(int pointerId)
		{
			Vector2 posizione = Input.mousePosition;
			foreach (Touch touch in Input.touches)
				if (touch.fingerId == pointerId)
					posizione = touch.position;
			List<RaycastResult> risultati = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = posizione }, risultati);
			return risultati.Count > 0;
		}
	}
}
