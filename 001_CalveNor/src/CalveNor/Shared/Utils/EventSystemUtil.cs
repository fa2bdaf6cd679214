/*
 * Reports whether a screen position lies over any object on a named UI layer by raycasting through
 * the current EventSystem and checking each hit's layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CalveNor.Shared.Utils
{
	internal class EventSystemUtil
	{
		public static bool IsOverUI(string uiLayerName, Vector2 position)
		{
			bool isOverUI = false;
			// NameToLayer returns -1 for an unknown layer name, which no object's layer equals, so
			// the result is then false.
			int uiLayer = LayerMask.NameToLayer(uiLayerName);
			List<RaycastResult> list = new List<RaycastResult>();
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current)
			{
				position = position
			};
			EventSystem.current.RaycastAll(pointerEventData, list);
			if (list.Exists((RaycastResult x) => x.gameObject.layer == uiLayer))
			{
				isOverUI = true;
			}
			return isOverUI;
		}
	}
}
