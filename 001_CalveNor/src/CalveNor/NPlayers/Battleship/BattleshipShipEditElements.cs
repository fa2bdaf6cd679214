/*
 * Controls the move and rotate handles shown on a ship while it is being edited. It switches each
 * handle on or off, sets their draw order, and tints the rotate handle and its two arrows. The
 * arrow alphas drift a little on each colour update instead of jumping.
 */
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	public class BattleshipShipEditElements : MonoBehaviour
	{
		[SerializeField]
		private GameObject _moveElement;
		[SerializeField]
		private GameObject _rotateElement;
		[SerializeField]
		private SpriteRenderer _rotateArrowUp;
		[SerializeField]
		private SpriteRenderer _rotateArrowDown;

		public void SetMoveElementActive(bool active)
		{
			_moveElement.SetActive(active);
		}

		public void SetRotateElementActive(bool active)
		{
			_rotateElement.SetActive(active);
		}

		public void SetSortingOrder(int sortingOrder)
		{
			// Both handle objects must carry a SpriteRenderer. The arrows get one sorting step
			// higher, so they draw over the rotate handle.
			_moveElement.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
			_rotateArrowUp.sortingOrder = sortingOrder + 1;
			_rotateArrowDown.sortingOrder = sortingOrder + 1;
			_rotateElement.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
		}

		public void SetRotationElementColor(Color color)
		{
			SpriteRenderer sprite = _rotateElement.GetComponent<SpriteRenderer>();
			sprite.color = color;
			// The arrows take the colour as the renderer stored it, then alpha is forced to 1, so
			// they keep the handle's tint but stay opaque.
			Color arrowColor = sprite.color;
			arrowColor.a = 1;
			_rotateArrowUp.color = arrowColor;
			_rotateArrowDown.color = arrowColor;
		}

		public void SetArrowColorUp(Color color)
		{
			Color arrowColorUp = _rotateArrowUp.color;
			// Green is copied from the given colour. Alpha moves by 0.004 per call: down when the
			// new green is lower, up otherwise, including when it is equal. If the current green
			// is 0.8, alpha is 1 and the new green is 0.5, alpha becomes 0.996.
			int alphaChangeSign = arrowColorUp.g > color.g ? -1 : 1;
			arrowColorUp.g = color.g;
			arrowColorUp.a += alphaChangeSign * 0.004f;
			_rotateArrowUp.color = arrowColorUp;
		}

		public void SetArrowColorDown(Color color)
		{
			Color arrowColorDown = _rotateArrowDown.color;
			// Mirrors SetArrowColorUp for the lower arrow.
			int alphaChangeSign = arrowColorDown.g > color.g ? -1 : 1;
			arrowColorDown.g = color.g;
			arrowColorDown.a += alphaChangeSign * 0.004f;
			_rotateArrowDown.color = arrowColorDown;
		}

		public Vector3 GetArrowUpPosition()
		{
			// Returns the local position, relative to the arrow's parent.
			return _rotateArrowUp.transform.localPosition;
		}

		public Vector3 GetArrowDownPosition()
		{
			return _rotateArrowDown.transform.localPosition;
		}
	}
}
