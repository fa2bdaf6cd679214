/*
 * Lets the player drag a tray piece over the board. A drag is accepted only while the controller
 * allows taps and the game has not ended. While the finger moves, the placement under the shape's
 * anchor cell is previewed. On release, the anchor slot goes to the controller's CheckPiece, and
 * ReturnHome restores the position saved when the drag began.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
	/// <summary>
	/// A piece in the tray: dragged by the finger over the board and dropped on it, or sent back home.
	/// </summary>
	public partial class Piece : IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public Color color;
		public PieceInfo Data;
		public PieceMover Move;
		private Vector3 home;
		private bool held;

		public void Initialize(BlockPuzzleController controller)
		{
			blockController = controller;
			isAvailable = true;
		}

		public void Hide(bool hide)
		{
			gameObject.SetActive(!hide);
		}

		// The slot under the shape's cell (0, 0).
		private Slot AnchorSlot()
		{
			// The offset is in the piece's local units; a shape 3 wide and 1 high gives (-1, 0),
			// two cells left of the pivot.
			return blockController.GetClosestSlot(transform.TransformPoint(new Vector3((1 - Data.width) / 2f, (1 - Data.height) / 2f)));
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// OnDrag and OnEndDrag check this flag, so a drag refused here stays inert until the
			// next one begins.
			held = !blockController.ended && blockController.canTap;
			if (!held)
				return;
			// home is saved only by an accepted drag; before the first one it is the zero vector.
			home = transform.position;
			blockController.holderController.selectedPiece = this;
			AudioController.PlaySound(blockController.pickPieceSound);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!held)
				return;
			// Keeping home's z holds the piece at its starting depth while it follows the finger.
			transform.position = new Vector3(eventData.position.x, eventData.position.y, home.z);
			blockController.PreviewPiece(AnchorSlot(), this);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!held)
				return;
			held = false;
			blockController.holderController.selectedPiece = null;
			blockController.ClearHighlight();
			blockController.CheckPiece(AnchorSlot(), this);
		}

		public void ReturnHome()
		{
			transform.position = home;
			AudioController.PlaySound(blockController.returnPieceSound);
		}
	}
}
