/*
 * Returns the current touches, and in the editor, when there are no real touches, makes the left
 * mouse button act as a single touch with finger ID 0 at the mouse position.
 */
using UnityEngine;

namespace CalveNor.Shared.Utils
{
	public class InputUtil
	{
		public static Touch[] touches
		{
			get
			{
				Touch[] touches = Input.touches;
				if (touches.Length == 0 && Application.isEditor)
				{
					// Down is checked before held because GetMouseButton is also true on the press
					// frame, so that frame reports Began rather than Moved; a frame with none of
					// the three returns the empty array.
					if (Input.GetMouseButtonDown(0))
					{
						return new Touch[]
						{
							new Touch
							{
								type = TouchType.Direct,
								fingerId = 0,
								phase = TouchPhase.Began,
								position = Input.mousePosition
							}
						};
					}
					if (Input.GetMouseButton(0))
					{
						return new Touch[]
						{
							new Touch
							{
								type = TouchType.Direct,
								fingerId = 0,
								phase = TouchPhase.Moved,
								position = Input.mousePosition
							}
						};
					}
					if (Input.GetMouseButtonUp(0))
					{
						return new Touch[]
						{
							new Touch
							{
								type = TouchType.Direct,
								fingerId = 0,
								phase = TouchPhase.Ended,
								position = Input.mousePosition
							}
						};
					}
				}
				return touches;
			}
		}
	}
}
