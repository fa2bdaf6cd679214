/*
 * Builds a draggable puzzle piece out of tile objects laid on grid positions, follows the pointer
 * while it is dragged, and on release tries to seat every tile in a board slot. Setup creates the
 * tiles and a pivot. While isDragging is set, Update runs DragRoutine each frame; it snaps the
 * piece to the grid, flips tile shadows in some rotation and confusion cases, highlights hovered
 * slots, records closestSlot and may replace the static Board.instance. EndDrag checks each tile
 * against rotation, confusion and occupancy rules and marks the slots it claims. When the holder's
 * selected piece is this one, it starts ReturnRoutine, which animates the piece to its board
 * container and deactivates it.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
	public partial class Piece : MonoBehaviour
	{
		/// <summary>
		/// While true, Update calls Drag every frame; EndDrag clears it before doing anything else.
		/// </summary>
		public bool isDragging;
		/// <summary>
		/// One PieceTile per entry of positions, in the same order; Setup replaces the list each
		/// time it runs.
		/// </summary>
		public List<PieceTile> tiles;
		/// <summary>
		/// Grid offsets of the tiles; Setup stores the caller's list reference rather than a copy,
		/// so later changes to that list show here.
		/// </summary>
		public List<Vector2Int> positions;

		/// <summary>
		/// Divided by the board scale in DragRoutine to get how far from the pointer the piece is
		/// placed.
		/// </summary>
		public float touchRadius;
		[Range(0, 1f)]
		public float scaleReduction;
		public float touchOffset;

		/// <summary>
		/// Child transform created by Setup; its local position ends as the negated centre of the
		/// tiles' bounding box, and DragRoutine uses it as the base offset for each tile's sprite.
		/// </summary>
		public Transform pivot;

		/// <summary>
		/// Slot last found under a tile during a drag, or null; EndDrag reads it for most of its
		/// rules and clears it once all tiles are placed.
		/// </summary>
		public Slot closestSlot;

		/// <summary>
		/// Compared only with Vector2Int.up, down, left, right and zero; zero counts as unrotated
		/// throughout DragRoutine and EndDrag.
		/// </summary>
		private Vector2Int rotation;
		[SerializeField]
		private GameObject tilePrefab;

		/// <summary>
		/// Set while ReturnRoutine runs, so a second start from EndDrag or OnConfusedInputEnd exits
		/// at once.
		/// </summary>
		private bool locked;

		//Increase animation
		[Header("Touch Animation")]
		public float increaseDuration;
		/// <summary>
		/// Sampled by Increase at elapsed time over increaseDuration; its value divides the scale
		/// during each rendered frame.
		/// </summary>
		public AnimationCurve increaseCurve;

		/// <summary>
		/// Set by UpdateAvailability from BlockPuzzleController.CheckAvailable; EndDrag's branch
		/// for boards whose confused value isn't "D" fails placement when it is false.
		/// </summary>
		public bool isAvailable;
		/// <summary>
		/// Cached from BlockPuzzleController.instance at the end of each successful EndDrag;
		/// UpdateAvailability calls through it, so it needs such an EndDrag to have run first.
		/// </summary>
		private BlockPuzzleController blockController;

		private bool isTapped;

		/// <summary>
		/// Reset at the start of EndDrag so the next drag can report again.
		/// </summary>
		private bool wrongTurnReported;

		/// <summary>
		/// Expects positions as integer grid offsets and scale as world units per cell. Example:
		/// positions (0,0), (1,0), (0,-1) give min (0,-1) and max (1,0), a pivot that ends at
		/// (-0.5,0.5) times scale, and pivotOffsets (-1,0), (0,0), (-1,-1).
		/// </summary>
		public void Setup(Vector2 origin, List<Vector2Int> positions, float scale)
		{
			tiles = new List<PieceTile>();

			// The root starts one scaled cell right of and below origin.
			transform.position = origin + scale * new Vector2(1, -1);

			Vector2Int min = new Vector2Int(), max = new Vector2Int();

			// Sentinels so the first position sets both bounds; with an empty list they stay as
			// they are and no tiles are created.
			min.x = int.MaxValue;
			max.x = int.MinValue;
			min.y = int.MaxValue;
			max.y = int.MinValue;

			foreach (var pos in positions)
			{
				min.x = Mathf.Min(min.x, pos.x);
				min.y = Mathf.Min(min.y, pos.y);

				max.x = Mathf.Max(max.x, pos.x);
				max.y = Mathf.Max(max.y, pos.y);
			}

			//Center at origin
			pivot = new GameObject("pivot").transform;
			pivot.parent = transform;
			// Centre of the bounding box in local units; it is negated after the tiles are built.
			pivot.localPosition = (Vector2)(max + min) * scale / 2f;

			foreach (var pos in positions)
			{
				var tile = Instantiate(tilePrefab, transform);
				tile.hideFlags = HideFlags.DontSave;
				// Tiles sit at their grid offset times scale inside the root, and the root's own
				// scale is set to the same value below.
				tile.transform.localPosition = (Vector2)pos * scale;
				tiles.Add(tile.GetComponent<PieceTile>());

				// pos - max makes both components zero or negative, with (0,0) for a tile at the
				// box's maximum x and y.
				tile.GetComponent<PieceTile>().pivotOffset = pos - max;
				tile.GetComponent<PieceTile>().piece = this;

				var renderer = tile.GetComponent<SpriteRenderer>();
				renderer.color = color;
				// All tiles of this piece share the current counter; incrementing it afterwards
				// makes each later piece sort above this one.
				renderer.sortingOrder = Board.sortingOrder;
			}

			transform.localScale = new(scale, scale, scale);

			Board.sortingOrder++;

			// Pivot offset goes from negative to zero, so we need to invert
			pivot.localPosition *= -1;

			this.positions = positions;
		}

		/// <summary>
		/// Each frame the scale is divided by the curve value, the frame is drawn, and then the
		/// scale is multiplied back, so after the loop it returns to where it started apart from
		/// rounding. The loop stops early when ScoreController.instance is gone.
		/// </summary>
		private IEnumerator Increase()
		{
			// Captured once, so once the record state differs from this value, UpdateAvailability
			// runs on every remaining frame.
			bool newRecord = ScoreController.instance.HasNewRecord().Item1;

			float elapsedTime = 0;
			while (elapsedTime < increaseDuration)
			{

				if (ScoreController.instance == null)
				{
					break;
				}

				if (newRecord != ScoreController.instance.HasNewRecord().Item1)
				{
					UpdateAvailability();
				}

				var scaleMod = increaseCurve.Evaluate(elapsedTime / increaseDuration);
				transform.localScale /= scaleMod;
				yield return new WaitForEndOfFrame();
				elapsedTime += Time.deltaTime * 1;
				transform.localScale *= scaleMod;
			}
		}

		private void Update()
		{
			if (isDragging)
			{
				// Drag receives the live pointer position, which DragRoutine uses to aim the
				// sprites; placement reads Input.mousePosition directly.
				Drag(Input.mousePosition);
			}
		}

		/// <summary>
		/// StartCoroutine runs DragRoutine at once up to its only yield, so all positioning and
		/// highlighting finish inside this call; each call starts a new coroutine.
		/// </summary>
		public void Drag(Vector2 mousePosition)
		{
			StartCoroutine(DragRoutine(mousePosition));
		}

		/// <summary>
		/// Updates the dragged piece for one frame. It snaps the piece onto the grid cell near the
		/// pointer, aims each tile's sprite away from the pointer, shifts by whole cells near the
		/// board edges, decides for each tile whether the shadow is drawn flipped, and tracks
		/// hovered slots. closestSlot ends as the result for the last tile.
		/// </summary>
		private IEnumerator DragRoutine(Vector2 mousePosition)
		{
			bool slotChanged = false;
			List<Slot> highlightHovered = new();

			// Find position above finger
			var radius = touchRadius / Board.instance.scale;
			// Angle comes from the camera's X tilt. With no tilt, angle is π/2 and fingerOffset is
			// (0,0,radius), which Vector3.Scale turns into (0,0,-radius), a depth shift only; at a
			// 90° tilt it becomes (0,-radius,0).
			var angle = (Mathf.PI / 2) - Camera.main.transform.rotation.eulerAngles.x * Mathf.Deg2Rad;

			var fingerOffset = new Vector3(0, -Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
			var pos = Board.instance.GetPiecePosition(Input.mousePosition + Vector3.Scale(fingerOffset, new Vector3(1, 1, -1)), positions);
			//Center pivot
			foreach (var tile in tiles)
			{
				// Since Setup leaves every offset non-positive, subtracting them moves pos by
				// minus their sum; offsets (-1,0), (0,0), (-1,-1) raise it by (2,1).
				pos -= tile.pivotOffset;
			}
			// The root jumps to the world position of the container at that grid position, so the
			// drag moves in whole cells.
			transform.position = Board.instance.GetContainerFromPosition(pos).transform.position;

			// Grid coordinates of the current spot; when SlotContainer reports the position
			// rotated, x and y are swapped, except for PieceT and PieceJ.
			var scaleX = !SlotContainer.IsPositionRotated(this) || this is PieceT || this is PieceJ?
				SlotContainer.GetPositionFromSlot(transform.position, this).x :
				SlotContainer.GetPositionFromSlot(transform.position, this).y;

			var scaleY = !SlotContainer.IsPositionRotated(this) || this is PieceT || this is PieceJ ?
				SlotContainer.GetPositionFromSlot(transform.position, this).y :
				SlotContainer.GetPositionFromSlot(transform.position, this).x;

			foreach (var tile in tiles)
			{
				// Each sprite (child 1) sits at the pivot plus its offset in cells and is then
				// turned so its up axis points away from the pointer.
				var offset = pivot.localPosition;

				offset.x += Board.instance.grid.cellSize.x * tile.pivotOffset.x;
				offset.y += Board.instance.grid.cellSize.y * tile.pivotOffset.y;

				var sprite = tile.transform.GetChild(1);

				sprite.localPosition = offset;

				// Calculate angle between sprite and mouse position
				var fingerToSprite = Camera.main.WorldToScreenPoint(this.transform.position + sprite.localPosition) - new Vector3(mousePosition.x, mousePosition.y);
				var vectorAngle = Vector2.Angle(fingerToSprite, Vector2.up);
				var cross = Vector2.Dot(fingerToSprite, Vector2.right);

				// Vector2.Angle is unsigned; the sign of the x component makes sprites right of
				// the pointer turn clockwise and those on the left turn anticlockwise.
				vectorAngle *= Mathf.Sign(cross);

				sprite.transform.eulerAngles = new Vector3(0, 0, -vectorAngle);

				// Indicators show only for sprites more than 600 screen pixels from the pointer.
				sprite.GetComponent<OffScreenIndicator>().enabled = fingerToSprite.magnitude > 600;
			}

			// On a rotated position the root is snapped to half a cell past the grid coordinate,
			// and every sprite is set to the pivot minus half a cell, which replaces the per-tile
			// offsets set above.
			if (SlotContainer.IsPositionRotated(this))
			{
				if (rotation == Vector2Int.up || rotation == Vector2Int.down)
				{
					transform.localPosition = new Vector2((scaleX + 0.5f) * Board.instance.grid.cellSize.x, transform.localPosition.y);

					foreach (var tile in tiles)
					{
						var offset = pivot.localPosition;

						offset.x -= Board.instance.grid.cellSize.x * 0.5f;

						tile.transform.GetChild(1).localPosition = offset;
					}
				}
				else if (rotation == Vector2Int.left || rotation == Vector2Int.right)
				{
					// The y target is -(scaleY + 0.5) cells; scaleY 2 with a cell height of 1
					// gives -2.5. The half-cell sprite shift here uses cellSize.x.
					transform.localPosition = new Vector2(transform.localPosition.x, (scaleY + 0.5f) * -Board.instance.grid.cellSize.y);

					foreach (var tile in tiles)
					{
						var offset = pivot.localPosition;

						offset.y -= Board.instance.grid.cellSize.x * 0.5f;

						tile.transform.GetChild(1).localPosition = offset;
					}
				}
			}

			var cellSizeX = Board.instance.grid.cellSize.x;
			var cellSizeY = Board.instance.grid.cellSize.y;

			// pieceX is the x of the last entry in the leading run of positions whose x doesn't
			// rise by more than 0.1, stopping at a negative x. The x values 2, 1, 3 give 1. A
			// negative first x is kept as is.
			var pieceX = positions[0].x;
			if (!(pieceX < 0))
			{
				for (int i = 1; i < positions.Count; i++)
				{
					if (positions[i].x  < 0)
					{
						break;
					}

					if (positions[i].x > positions[i - 1].x + 0.1f)
					{
						pieceX = positions[i - 1].x;
						break;
					}

					pieceX = positions[i].x;
				}
			}

			var pieceOriginX = Board.instance.container.localPosition.x;

			var pieceScaleX = !SlotContainer.IsPositionRotated(this) || this is PieceT || this is PieceJ ?
				Board.instance.container.localPosition.x :
				Board.instance.container.localPosition.y;

			// pieceX cancels out, so difX equals |max(pieceScaleX, scaleX) - container x| + 1.
			// With container x 0 and scaleX 3, difX is 4; with cells 1 wide the piece moves one
			// cell right and difX drops to 3. At most one cell is added.
			var pieceWidth = pieceX - pieceOriginX;
			var newPieceWidth = Mathf.Max(pieceScaleX, scaleX);
			var newPieceX = newPieceWidth + pieceWidth;
			var difX = Mathf.Abs(newPieceX - pieceX) + 1;

			if (difX > cellSizeX)
			{
				transform.localPosition = new Vector2(transform.localPosition.x + cellSizeX, transform.localPosition.y);
				difX -= cellSizeX;
			}

			// Mirror of the x search: the run continues while y doesn't fall by more than 0.1 and
			// stops at a positive y.
			var pieceY = positions[0].y;
			if (!(pieceY > 0))
			{
				for (int i = 1; i < positions.Count; i++)
				{
					if (positions[i].y > 0)
					{
						break;
					}

					if (positions[i].y < positions[i - 1].y - 0.1f)
					{
						pieceY = positions[i - 1].y;
						break;
					}

					pieceY = positions[i].y;
				}
			}
			var pieceOriginY = Board.instance.container.localPosition.y;

			var pieceScaleY = !SlotContainer.IsPositionRotated(this) || this is PieceT || this is PieceJ ?
				Board.instance.container.localPosition.y :
				Board.instance.container.localPosition.x;

			// As with x, difY reduces to |min(pieceScaleY, scaleY) - container y| + 1, and the
			// piece moves at most one cell down.
			var pieceHeight = pieceY - pieceOriginY;
			var newPieceHeight = Mathf.Min(pieceScaleY, scaleY);
			var newPieceY = newPieceHeight + pieceHeight;
			var difY = Mathf.Abs(newPieceY - pieceY) + 1;

			if (difY > cellSizeY)
			{
				transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y - cellSizeY);
				difY -= cellSizeY;
			}

			// A vertical rotation on a rotated position with scaleX above 5 moves the piece one
			// cell back left; difY is reduced as well, which changes the limits below.
			if (SlotContainer.IsPositionRotated(this) && (rotation == Vector2Int.down || rotation == Vector2Int.up) && scaleX > 5)
			{
				transform.localPosition = new Vector2(transform.localPosition.x - cellSizeX, transform.localPosition.y);
				difY -= cellSizeY;
			}

			foreach (var tile in tiles)
			{
				// Both compare the tile's world y with the board container: belowLimit means under
				// it while difY fits in one cell, overLimit means at least 95% of a cell above it
				// while difY is larger.
				bool belowLimit = difY <= cellSizeY && tile.transform.position.y < Board.instance.container.transform.position.y;
				bool overLimit = difY > cellSizeY && tile.transform.position.y >= Board.instance.container.transform.position.y + cellSizeY * 0.95f;

				var shadowContainer = tile.transform.GetChild(0);

				// Called once per tile on every frame, before that tile's shadow decision.
				AudioController.StopSound1();

				// The shadow is drawn flipped when any of these holds: a vertical rotation on a
				// rotated position with scaleX above 5; no confusion sent and either no
				// closestSlot or a slot whose container sign disagrees with the side of the board
				// container the piece is on (y when rotated, x otherwise); or confusion sent and
				// the tile past belowLimit or overLimit.
				if ((SlotContainer.IsPositionRotated(this) && (rotation == Vector2Int.down || rotation == Vector2Int.up) && scaleX > 5) || ((!this.closestSlot || this.closestSlot && (SlotContainer.IsPositionRotated(this)?this.closestSlot.container > 0 != this.transform.localPosition.y < Board.instance.container.transform.localPosition.y:this.closestSlot.container > 0 != this.transform.localPosition.x < Board.instance.container.transform.localPosition.x)) && !BlockPuzzleController.instance.confuseSent) ||
					((belowLimit || overLimit) && BlockPuzzleController.instance.confuseSent))
				{
					// The sprite's drag offset moves to the shadow, the sprite returns to the tile
					// origin, and sorting puts the tile at 6 above a shadow at -5.
					shadowContainer.localPosition = tile.spriteRenderer.transform.localPosition;
					tile.spriteRenderer.transform.localPosition = new Vector2(0, 0);
					shadowContainer.rotation = Quaternion.AngleAxis(0, Vector3.forward);
					tile.spriteRenderer.transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);

					tile.GetComponent<SpriteRenderer>().sortingOrder = 6;
					shadowContainer.GetComponent<SpriteRenderer>().sortingOrder = -5;

					shadowContainer.transform.up = Vector3.down;

					// Play sound
					AudioController.PlaySound(12, 3, 1);
					// The wrong-turn sound plays for every tile on every frame this branch is
					// taken; trophies and the analytics event fire once per drag.
					if (!wrongTurnReported)
					{
						wrongTurnReported = true;
						GooglePlayController.instance.IncrementTrophy("rotateRaimix");
						GooglePlayController.instance.IncrementTrophy("wrongTurningSwitch20");
						AnalyticsManager.WrongTurningSwitch();
					}
					tile.GetComponent<OffScreenIndicator>().enabled = true;

					// On a rotated position the shadow's axes are swapped, then it moves one cell
					// up or down by the sign of pivotOffset.x when scaleX is above 5.
					if (SlotContainer.IsPositionRotated(this))
					{
						shadowContainer.localPosition = new Vector2(shadowContainer.localPosition.y, shadowContainer.localPosition.x);
						if (tile.pivotOffset.x > 0)
						{
							if (scaleX > 5)
							{
								shadowContainer.localPosition = new Vector2(shadowContainer.localPosition.x, shadowContainer.localPosition.y + cellSizeY);
							}
						}
						else
						{
							if (scaleX > 5)
							{
								shadowContainer.localPosition = new Vector2(shadowContainer.localPosition.x, shadowContainer.localPosition.y - cellSizeY);
							}
						}
					}

					// With confusion sent and a rotation other than up or down, the shadow is
					// mirrored in y and turned 180°, and a tile below the limit drops by difY
					// world units.
					if ((belowLimit || overLimit) && !(rotation == Vector2Int.down || rotation == Vector2Int.up) && BlockPuzzleController.instance.confuseSent)
					{
						shadowContainer.localPosition = new Vector2(shadowContainer.localPosition.x, shadowContainer.localPosition.y * -1);
						shadowContainer.rotation = Quaternion.AngleAxis(180, Vector3.forward);

						if (belowLimit)
						{
							shadowContainer.position = new Vector2(shadowContainer.position.x, shadowContainer.position.y - difY);
						}
					}

					// Vertical rotations shift the shadow by a cell before its axes are swapped,
					// so the shift ends up on x.
					if (rotation == Vector2Int.down || rotation == Vector2Int.up)
					{
						if (tile.pivotOffset.x > 0 && scaleX > 5)
						{
							shadowContainer.localPosition = new Vector2(shadowContainer.localPosition.x, shadowContainer.localPosition.y + cellSizeY);
						}

						if (tile.pivotOffset.x < 0 && scaleX > 5)
						{
							shadowContainer.localPosition = new Vector2(shadowContainer.localPosition.x, shadowContainer.localPosition.y - cellSizeY);
						}

						shadowContainer.localPosition = new Vector2(shadowContainer.localPosition.y, shadowContainer.localPosition.x);
					}
				}
				else
				{
					// Normal case: shadow and sprite sit at the tile origin, the tile sorts at 5
					// over a shadow at -8, the shadow faces up and the indicator is off.
					shadowContainer.localPosition = new Vector2(0, 0);
					shadowContainer.rotation = Quaternion.AngleAxis(0, Vector3.forward);

					tile.spriteRenderer.transform.localPosition = shadowContainer.localPosition;
					tile.GetComponent<SpriteRenderer>().sortingOrder = 5;
					tile.spriteRenderer.transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
					shadowContainer.GetComponent<SpriteRenderer>().sortingOrder = -8;

					shadowContainer.transform.up = Vector3.up;
					tile.GetComponent<OffScreenIndicator>().enabled = false;
				}

				bool highlightFound = false;

				// Find slot hovered
				Collider2D[] results = new Collider2D[2];
				// The buffer holds two results, so at most two colliders at the tile's point are
				// examined; the piece's own collider is skipped.
				Physics2D.OverlapPointNonAlloc(tile.transform.position, results);

				foreach (var collider in results)
				{
					if (collider == null || collider.gameObject == this.gameObject) continue;

					var slot = collider.GetComponent<Slot>();

					if (slot)
					{
						if (slot.IsAvailable())
						{
							tile.SetHighlight(true);
						}

						highlightHovered.Add(slot);

						// highlightHovered always contains slot at this point, so slotChanged
						// depends only on whether the slot differs from closestSlot.
						if (highlightHovered.Contains(slot) && (!closestSlot || closestSlot != slot))
						{
							slotChanged = true;
						}

						closestSlot = slot;
						highlightFound = true;

						// Ignore ghost block (tile is in middle of animation)
						if (Vector2.Distance(slot.transform.position, tile.pivotOffset) < 0.2f ||
							Vector2.Distance(slot.transform.position, shadowContainer.position) < 0.2f)
						{
							tile.SetHighlight(false);
							highlightHovered.Remove(slot);
						}
					}
				}

				// A tile with no slot under it clears closestSlot, so a later tile that misses
				// undoes an earlier tile's hit.
				if (!highlightFound && closestSlot)
				{
					closestSlot.SetHighlight(false);
					closestSlot = null;
				}
			}

			// Set new scale
			var aSlot = highlightHovered.Count > 0 ? highlightHovered[0] : null;
			// The first hovered slot's board becomes the global Board.instance, and every later
			// Board.instance read in this class uses it.
			Board.instance = aSlot ? aSlot.board : Board.instance;
			var scale = aSlot ? aSlot.board.scale : Board.instance.scale;

			if (LocalizationManager.IsRightToLeft())
			{
				// Right-to-left layouts mirror X; left-to-right ones take the board scale as is.
				transform.localScale = new Vector2(-scale, scale);
			}
			else
			{
				transform.localScale = new Vector2(scale, scale);
			}

			// At most one change sound per frame, however many tiles switched slots.
			if (slotChanged)
			{
				AudioController.PlaySound(36, 2, 0.5f);
			}

			yield return null;
		}

		/// <summary>
		/// Tries to place the piece. Returns false at the first tile that fails, which can leave
		/// tiles already handled snapped to slots; the slots marked for them are freed. Returns
		/// true once every tile is placed.
		/// </summary>
		public bool EndDrag()
		{
			// Clearing isDragging first stops Update from starting more DragRoutines during and
			// after placement.
			isDragging = false;
			wrongTurnReported = false;

			// Every board slot this call marks with the piece. NotPlaced frees them; on success
			// their highlight is turned off at the end.
			List<Slot> highlightedSlots = new();

			// A tile that can't be placed frees the slots marked for the tiles before it.
			bool NotPlaced()
			{
				foreach (var marked in highlightedSlots)
					marked.piece = null;
				return false;
			}

			// Before any slot checks, each shadow takes its sprite's world position and the sprite
			// returns to its tile's origin.
			foreach (var tile in tiles)
			{
				var shadowContainer = tile.transform.GetChild(0);

				shadowContainer.position = tile.spriteRenderer.transform.position;

				tile.spriteRenderer.transform.localPosition = new Vector2(0, 0);
			}

			// Per-axis minimum of the positions, used by the Middle-slot orientation check and as
			// each placed tile's new pivotOffset.
			Vector2Int min = new Vector2Int();

			min.x = int.MaxValue;
			min.y = int.MaxValue;

			foreach (var pos in positions)
			{
				min.x = Mathf.Min(min.x, pos.x);
				min.y = Mathf.Min(min.y, pos.y);
			}

			foreach (var tile in tiles)
			{
				// slot and collider start from the same lookup; collider may be replaced below
				// while slot keeps the first result.
				var slot = Board.instance.GetSlot(tile.transform.position);
				var piece = BlockPuzzleController.instance.holderController.selectedPiece;
				// A completed trophy with this id relaxes most of the rotation checks below.
				bool hardAchievementDone = GooglePlayController.instance.IsTrophyCompleted("difficultyRaimix");
				bool rotationFound = false;

				//Find available slot
				var collider = Board.instance.GetSlot(tile.transform.position);

				// A second lookup at the tile's SpriteRenderer position is tried when the piece is
				// unavailable, rotated without the trophy, has no slot, or is its board's
				// lastPiece with a confused value other than "D".
				if (!this.isAvailable
					|| (!hardAchievementDone && this.rotation != Vector2Int.zero)
					|| !collider
					|| (slot.board.lastPiece != null && slot.board.lastPiece == this.gameObject && this.closestSlot
					&& (slot.board.confused != null && slot.board.confused != "D")))
				{
					collider = Board.instance.GetSlot(tile.GetComponent<SpriteRenderer>().transform.position);
				}

				if (collider)
				{
					// Applies only to slots whose parent object name parses as an integer. A tile
					// more than 0.65 of a cell from the slot on either axis counts as rotated, for
					// example 0.7 away with cells 1 wide.
					if (int.TryParse(collider.transform.parent.name, out int value))
					{
						var distanceX = Mathf.Abs(collider.transform.position.x - tile.transform.position.x);
						var distanceY = Mathf.Abs(collider.transform.position.y - tile.transform.position.y);
						if (distanceX > (Board.instance.grid.cellSize.x * 0.65f) || distanceY > (Board.instance.grid.cellSize.y * 0.65f))
						{
							rotationFound = true;
						}
					}
				}

				// Confusion obliga a poner el bloque en el lado contrario y no es posible girar en la D. Si es posible en el resto
				if (!this.closestSlot || this.closestSlot && this.closestSlot.board.confused != "D"
					|| !(this.rotation == Vector2Int.down || this.rotation == Vector2Int.up || this.rotation == Vector2Int.zero))
				{
					// For a vertical or zero rotation on a rotated position, rotationFound is
					// cleared only when the shadow maps one column left or right of the tile's
					// offset; the axes are swapped first unless the piece is above the board
					// container.
					if (this.closestSlot && SlotContainer.IsPositionRotated(this) && (rotation == Vector2Int.down || rotation == Vector2Int.up || rotation == Vector2Int.zero))
					{
						var shadowContainer = tile.spriteRenderer.transform.GetChild(0);

						var positionContainer = SlotContainer.GetPositionFromSlotByTile(new Vector2(shadowContainer.position.x, shadowContainer.position.y), this, tile);

						if (!(this.transform.localPosition.y > Board.instance.container.transform.localPosition.y))
						{
							positionContainer = new Vector2(positionContainer.y, positionContainer.x);
						}

						rotationFound = !(positionContainer == tile.pivotOffset + new Vector2(1, 0) || positionContainer == tile.pivotOffset + new Vector2(-1, 0));
					}


					// For a horizontal rotation, a tile with nonzero pivotOffset.y counts as
					// rotated when the tile and its sprite share the same y. With pivotOffset.y 0,
					// rotationFound is cleared for pieces of more than two tiles that aren't
					// PieceL, and otherwise when the y values match.
					if (this.closestSlot && SlotContainer.IsPositionRotated(this) && (rotation == Vector2Int.left || rotation == Vector2Int.right))
					{
						if (tile.pivotOffset.y != 0)
						{
							rotationFound = !(tile.transform.position.y != tile.spriteRenderer.transform.position.y);
						}
						else if (positions.Count > 2 && this is not PieceL)
						{
							rotationFound = false;
						}
						else if (tile.transform.position.y == tile.spriteRenderer.transform.position.y)
						{
							rotationFound = false;
						}
					}

					// A slot whose container sign disagrees with whether the piece is above the
					// board container always marks the tile rotated.
					if (this.closestSlot && (this.closestSlot.container > 0 != this.transform.localPosition.y > Board.instance.container.transform.localPosition.y))
					{
						rotationFound = true;
					}
				}

				// Taken from the first tile before it is placed; every later tile's sprite
				// receives this offset at the end of its own placement.
				var offset = tiles[0].spriteRenderer.transform.localPosition;

				// Raimix rotation
				if (this.closestSlot &&
						this.closestSlot.board.confused != "Rm90oD"
						&& !(SlotContainer.GetSlotRotation(this.closestSlot.row, this.closestSlot.column, this) == Slot.BoardPosition.Middle
						&& ((this.rotation != Vector2.zero && this.rotation != Vector2.right) || tiles.Count > 3)
						&& !hardAchievementDone)
						&& (!collider
						|| Math.Round((double)(closestSlot.row - collider.row), 0) != 0
						|| Math.Round((double)(closestSlot.column - collider.column), 0) != 0))
				{
					// Reached when closestSlot exists, its board's confused value isn't "Rm90oD",
					// the Middle-slot exemption doesn't apply, and collider is missing or lies in
					// a different row or column from closestSlot; rounding the integer differences
					// leaves them unchanged.
					rotationFound = true;
				}

				// Confusion front or back rotation 
				if (!(rotation == Vector2Int.left || rotation == Vector2Int.right) && this.closestSlot)
				{
					var shadowContainer = tile.spriteRenderer.transform.GetChild(0);

					var positionContainer = SlotContainer.GetPositionFromSlotByTile(new Vector2(shadowContainer.position.x, shadowContainer.position.y), this, tile);

					// confuseSent is cleared on each tile of any non-horizontal drag that has a
					// closestSlot.
					if (BlockPuzzleController.instance.confuseSent)
					{
						BlockPuzzleController.instance.confuseSent = false;
					}

					// A shadow that maps exactly onto the tile's own offset means no rotation.
					if (positionContainer == tile.pivotOffset)
					{
						rotationFound = false;
					}
				}

				Debug.Log((slot, piece, this.closestSlot, collider, rotationFound));
				
				if ((!slot && piece != BlockPuzzleController.instance.holderController.nextPiece3) // Detects a slot
                    || ((this.rotation != Vector2.zero || collider == null) && !hardAchievementDone) // Detects a hard achievement
                    || (!(this.rotation == Vector2.zero) && closestSlot != null && !SlotContainer.IsPositionRotated(this) && !hardAchievementDone
					&& closestSlot.column != closestSlot.board.rows - 1 && closestSlot.column != 0 && closestSlot.row != closestSlot.board.columns - 1 && closestSlot.row != 0)       
                    || (rotation != Vector2.zero && !hardAchievementDone)) // Looks for a rotation by the user
				{
					// collider is redirected to a neighbour of closestSlot only when a rotation
					// was detected.
					if (rotationFound)
					{
						// Rejects the tile, for a vertical or zero rotation on a rotated position,
						// when collider lies in no row and no column next to closestSlot's.
						if (this.closestSlot && SlotContainer.IsPositionRotated(this)
							&& (rotation == Vector2Int.down || rotation == Vector2Int.up || rotation == Vector2Int.zero)
							&& collider
							&& this.closestSlot.column - 1 != collider.column
							&& this.closestSlot.row - 1 != collider.row
							&& this.closestSlot.column + 1 != collider.column
							&& this.closestSlot.row + 1 != collider.row)
						{
							return NotPlaced();
						}

						var back = SlotContainer.GetPositionFromSlotByTile(new Vector2(tile.transform.position.x, tile.transform.position.y), this, tile);

						// Each rotation picks a diagonal step, each a quarter turn from the last:
						// up (-1,1), left (-1,-1), down (1,-1), right (1,1); zero leaves (0,0).
						var newVectX = 0;
						var newVectY = 0;

						if (this.rotation == Vector2Int.up)
						{
							newVectX = -1;
							newVectY = 1;
						}
						else if (this.rotation == Vector2Int.left)
						{
							newVectX = -1;
							newVectY = -1;
						}
						else if (this.rotation == Vector2Int.down)
						{
							newVectX = 1;
							newVectY = -1;
						}
						else if (this.rotation == Vector2Int.right)
						{
							newVectX = 1;
							newVectY = 1;
						}

						// When the tile maps to the grid origin and collider is missing or held by
						// another piece, a neighbour is taken with the axes chosen by rotation;
						// rotation up at row 3, column 3 gives row 4, column 4.
						if (back.x == 0 && back.y == 0)
						{
							if (this.closestSlot)
							{
								if (collider == null || (collider.piece && collider.piece != this))
								{

									var aColumn = this.rotation == Vector2Int.left || this.rotation == Vector2Int.right ?
										this.closestSlot.column - newVectY : this.closestSlot.column - newVectX;

									var aRow = this.rotation == Vector2Int.left || this.rotation == Vector2Int.right ?
										this.closestSlot.row + newVectX : this.closestSlot.row + newVectY;

									collider = this.closestSlot.board[aRow, aColumn];
								}
							}
						}

						// Second attempt, with the same axes for every rotation; rotation up at
						// row 3, column 3 gives row 2, column 2.
						if (this.closestSlot)
						{
							if (collider == null || (collider.piece && collider.piece != this))
							{
								var aColumn = this.closestSlot.column - newVectY;
								var aRow = this.closestSlot.row + newVectX;

								collider = this.closestSlot.board[aRow, aColumn];
							}
						}
					}

					// Rejects a collider orthogonally next to closestSlot, such as one row apart
					// in the same column, for a vertical or zero rotation on a rotated position
					// without the trophy or confusion.
					if (SlotContainer.IsPositionRotated(this) &&
						!hardAchievementDone &&
						!BlockPuzzleController.instance.confuseSent &&
						(this.rotation == Vector2Int.down || this.rotation == Vector2Int.up || this.rotation == Vector2Int.zero) &&
						this.closestSlot != collider && this.closestSlot &&
						(new Vector2(Mathf.Abs(this.closestSlot.row - collider.row), Mathf.Abs(this.closestSlot.column - collider.column)) == new Vector2(1, 0) ||
						new Vector2(Mathf.Abs(this.closestSlot.row - collider.row), Mathf.Abs(this.closestSlot.column - collider.column)) == new Vector2(0, 1)))
					{
						return NotPlaced();
					}

					if (rotation != Vector2.zero && collider != null)
					{
						var dist = new Vector2(tile.transform.position.x, tile.transform.position.y) - (Vector2)closestSlot.transform.position;

						// Mathf.Sign(0) is 1 in Unity, so both axes use a 0.7 world-unit limit
						// around closestSlot.
						if (Mathf.Abs(dist.x) > 0.7f || Mathf.Abs(dist.y) > 0.7f * Mathf.Sign(0))
						{
							return NotPlaced();
						}
					}
				}

				// A slot held by another piece fails placement, unless closestSlot is on a
				// different board from that slot.
				if (collider != null)
				{
					// Check if position is occupied
					if (!collider.IsAvailable() && (collider.piece != this && !(this.closestSlot && this.closestSlot.board != collider.board)))
					{
						return NotPlaced();
					}

					// Check for slot rotation
					if (!hardAchievementDone && rotation != Vector2.zero && SlotContainer.IsPositionRotated(this))
					{
						// Without the trophy, a rotated piece on a rotated position passes only
						// when closestSlot's board has confused "D" and the rotation is up or
						// down.
						if ((!this.closestSlot || this.closestSlot.board.confused != "D")
							|| !(this.rotation == Vector2Int.down || this.rotation == Vector2Int.up || this.rotation == Vector2Int.zero))
						{
							return NotPlaced();
						}
					}

					// Check for represented position
					if (tiles.Count > 2 && SlotContainer.GetSlotRotation(collider.row, collider.column, this) == Slot.BoardPosition.Middle)
					{
						// Pieces of more than two tiles on a Middle slot need min and rotation to
						// pair as listed; positions (-1,0), (0,0), (0,1) give min (-1,0), which
						// passes only with rotation up.
						if (!((min == Vector2Int.left && rotation == Vector2Int.up)
							|| (min == Vector2Int.down && rotation == Vector2Int.left)
							|| (min == Vector2Int.right && rotation == Vector2Int.down)
							|| (min == Vector2Int.up && rotation == Vector2Int.right)))
						{
							return NotPlaced();
						}
					}

					if (this.closestSlot && this.closestSlot.board.confused != null && this.closestSlot.board.confused == "D"
						&& (this.rotation == Vector2Int.up || this.rotation == Vector2Int.down || this.rotation == Vector2Int.zero)
						&& !(this.closestSlot.container > (SlotContainer.IsPositionRotated(this) ?
						this.transform.localPosition.x : this.transform.localPosition.y) && hardAchievementDone))
					{
						// Find returns this same tile, whose sprite is hidden for the "D"
						// handling.
						var offsets = tiles.Find(r => r == tile);
						offsets.spriteRenderer.GetComponent<SpriteRenderer>().enabled = false;

						var positionContainer = SlotContainer.GetPositionFromSlotByTile(new Vector2(tile.transform.position.x, tile.transform.position.y), this, tile);

						// Same call as positionContainer; isValid is true when the tile maps onto
						// its own offset.
						var isValid = SlotContainer.GetPositionFromSlotByTile(new Vector2(tile.transform.position.x, tile.transform.position.y), this, tile) == tile.pivotOffset;

						if (positionContainer.y < 0 || isValid)
						{
							this.closestSlot.SetHighlight(false);
							// The mirrored slot is two rows and columns away: row 0, column 0
							// gives row 2, column 2, and row 3, column 3 gives row 1, column 1.
							var mirroredColumn = this.closestSlot.column > 1 || this.closestSlot.row > 2 ? this.closestSlot.column - 2 : this.closestSlot.column + 2;
							var mirroredRow = this.closestSlot.row > 1 || this.closestSlot.column > 2 ? this.closestSlot.row - 2 : this.closestSlot.row + 2;

							if (!isValid && (this.rotation == Vector2Int.up || this.rotation == Vector2Int.zero))
							{
								this.closestSlot = collider.board[mirroredRow, mirroredColumn];
							}
							else if (this.rotation == Vector2Int.right || this.rotation == Vector2Int.down || isValid)
							{
								this.closestSlot = collider.board[mirroredRow, this.closestSlot.column];
							}

							// min collapses to (n, 0): zero gives 0, up (0,1) and down (0,-1) give
							// 1, and any other value gives -min.x, so left (-1,0) gives 1.
							min = new Vector2Int(Mathf.RoundToInt((min == Vector2Int.zero ? min.x :
								min == Vector2Int.up ? min.y : min == Vector2Int.down ? min.y * -1 : min.x * -1)), 0);

							// Without the trophy the mirrored closestSlot becomes the target; with
							// it, the target moves two columns left when the slot two rows up
							// already holds this piece.
							if (!hardAchievementDone)
							{
								collider = this.closestSlot ? this.closestSlot : collider;
							}
							else if (hardAchievementDone && collider)
							{
								var colliderCopy = collider;

								var colliderSlot = colliderCopy.board[colliderCopy.row - 2, colliderCopy.column];

								if (colliderSlot.piece && colliderSlot.piece == this)
								{
									collider = colliderCopy.board[colliderCopy.row, colliderCopy.column - 2];
								}
							}
						}
					}
					else
					{
						// Check available
						if (!this.isAvailable)
						{
							return NotPlaced();
						}
					}

					// A tile left of world x 0 is nudged one cell further left for the snap test,
					// and nudged back below if it is still left of 0.
					if (tile.transform.position.x < 0)
					{
						tile.transform.position = new Vector2(tile.transform.position.x - Board.instance.grid.cellSize.x, tile.transform.position.y);
					}

					// A tile more than 0.2 units from its slot is moved onto it together with its
					// shadow and sprite, and that slot becomes closestSlot.
					if (Vector2.Distance(collider.transform.position, tile.transform.position) > 0.2f)
					{
						var shadowContainer = tile.spriteRenderer.transform.GetChild(0);

						tile.transform.position = collider.transform.position;
						shadowContainer.transform.position = collider.transform.position;
						shadowContainer.transform.localPosition = (Vector2)tile.pivotOffset;
						tile.spriteRenderer.transform.position = collider.transform.position;

						this.closestSlot = collider;
					}

					//Occupy slot
					collider.piece = this;

					if (tile.transform.position.x < 0)
					{
						tile.transform.position = new Vector2(tile.transform.position.x + Board.instance.grid.cellSize.x, tile.transform.position.y);
					}
						
					// closestSlot's board is searched, so closestSlot must be set by this point.
					var slots = this.closestSlot.board.slots;

					// For each position, marks the slot at row collider.row - y and column
					// collider.column + x; a collider at row 4, column 2 with position (1,-1)
					// marks row 5, column 3.
					foreach (var positionsXY in this.positions)
					{
						if (collider)
						{
							foreach (var boardSlot in slots)
							{
								if (boardSlot.row + positionsXY.y == collider.row && boardSlot.column - positionsXY.x == collider.column)
								{
									boardSlot.piece = this;
									highlightedSlots.Add(boardSlot);
								}
							}
						}
					}

					// pivotOffset is replaced by min, the same value for every tile.
					tile.pivotOffset = min;

					if (tile != tiles[0])
					{
						tile.spriteRenderer.transform.localPosition = offset;
					}
				}
				else
				{
					// Play sound
					AudioController.PlaySound(31, 1);

					return NotPlaced();
				}

				// Child 1, the sprite aimed at the pointer during the drag, is hidden once the
				// tile is placed.
				tile.transform.GetChild(1).gameObject.SetActive(false);
			}

			// All tiles placed: closestSlot is cleared and the controller is cached for
			// UpdateAvailability.
			this.closestSlot = null;
			this.blockController = BlockPuzzleController.instance;

			// If piece is movable, lock its state in order to prevent unintended interactions
			if (blockController != null && blockController.holderController.IsSelectedPiece(this))
			{
				// Only the holder's selected piece clears confuseSent and returns.
				BlockPuzzleController.instance.confuseSent = false;

				StartCoroutine(ReturnRoutine());
			}

			// Set highlight to false after it's been placed
			foreach (var slot in highlightedSlots)
			{
				slot.SetHighlight(false);
			}

			// Half-cell vertical corrections relative to the board container. Every branch starts
			// from the y read here, so they never add up: cell height 1, container y 2 and piece y
			// 4 give a difference of 2 ≥ 1.5 and a move down by 0.5.
			var cellY = Board.instance.grid.cellSize.y;
			var scaleX = transform.localPosition.x;
			var scaleY = transform.localPosition.y;
			var scaleYContainer = Board.instance.container.transform.localPosition.y;

			if (scaleYContainer > 0 && SlotContainer.IsPositionRotated(this) && (0 - cellY) - scaleY > cellY)
			{
				transform.localPosition = new Vector2(scaleX, scaleY - cellY * 0.5f);
			}

			var cellHeight = cellY * 1.5f;
			var scaleYResult = scaleY - scaleYContainer;

			if (scaleYContainer > 0 && scaleYResult >= cellHeight)
			{
				transform.localPosition = new Vector2(scaleX, scaleY - cellY * 0.5f);
			}
			else if (!SlotContainer.IsPositionRotated(this) && scaleYContainer > 0 && scaleYResult < 0 && scaleYResult >= -cellHeight)
			{
				transform.localPosition = new Vector2(scaleX, scaleY + cellY * 0.5f);
			}
			else if (SlotContainer.IsPositionRotated(this) && scaleYContainer < 0 && scaleYResult < 0 && (Mathf.Abs(scaleYResult) >= cellHeight))
			{
				transform.localPosition = new Vector2(scaleX, scaleY - cellY * 0.5f);
			}

			// Right-to-left layouts shift the piece one cell left.
			if (LocalizationManager.IsRightToLeft())
			{
				transform.localPosition = new Vector2(transform.localPosition.x - Board.instance.grid.cellSize.x, transform.localPosition.y);
			}

			return true;
		}

		/// <summary>
		/// Starts the same return animation; a call while one is running returns at once because of
		/// locked.
		/// </summary>
		private void OnConfusedInputEnd()
		{
			StartCoroutine(ReturnRoutine());
		}

		/// <summary>
		/// Moves the piece from where it is to its board's container over Board.returnDuration,
		/// scaling by Board.returnCurve times the board scale, then deactivates it.
		/// Board.ReturnFromClearRoutine runs before the animation and ReturnCompleteRoutine after
		/// it.
		/// </summary>
		private IEnumerator ReturnRoutine()
		{
			// Lock state
			if (locked)
			{
				yield break;
			}

			locked = true;

			var previousPosition = transform.position;

			var boardFromSlot = Board.GetBoardFromPositions(positions);

			var boardContainer = boardFromSlot.container;

			var elapsedTime = 0f;

			bool tilesRemoved = false;

			Board.ReturnFromClearRoutine();

			while (elapsedTime < Board.returnDuration)
			{
				// Once a quarter of the duration has passed, the first tiles.Count children of
				// child 3 are deactivated, a single time; with a 0.4 s return this happens after
				// 0.1 s.
				if (!tilesRemoved && elapsedTime / Board.returnDuration > 0.25f)
				{
					tilesRemoved = true;

					// Prevent the tiles from being reused after they return
					for (int j = 0; j < tiles.Count; j++)
					{
						transform.GetChild(3).GetChild(j).gameObject.SetActive(false);
					}
				}
				var newScale = Board.returnCurve.Evaluate(elapsedTime / Board.returnDuration);

				transform.position = Vector3.Lerp(previousPosition, boardContainer.position, elapsedTime / Board.returnDuration);

				transform.localScale = newScale * new Vector2(1, 1) * Board.instance.scale;

				yield return new WaitForEndOfFrame();

				elapsedTime += Time.deltaTime;
			}

			// The loop's last sample is taken before the elapsed time reaches the duration, so the
			// end scale is set directly.
			transform.localScale = Board.instance.scale * new Vector2(1, 1);

			Board.ReturnCompleteRoutine();

			// Unlocked before deactivation so a later ReturnRoutine can run.
			locked = false;

			gameObject.SetActive(false);
		}

		/// <summary>
		/// SetAvailable(false) leaves a tile as it is, so a change to unavailable shows only in
		/// isAvailable.
		/// </summary>
		public void UpdateAvailability()
		{
			isAvailable = blockController.CheckAvailable(this);
			foreach (var item in tiles)
			{
				if (isAvailable)
				{
					item.SetAvailable(true);
				}
				else
				{
					item.SetAvailable(false);
				}
			}
		}

		public List<PieceTile> GetHighlightedTiles()
		{
			List<PieceTile> result = new();

			foreach (var tile in tiles)
			{
				if (tile.isHighlighted)
				{
					result.Add(tile);
				}
			}

			return result;
		}

		public int GetHighlightedTilesCount()
		{
			var count = 0;

			foreach (var tile in tiles)
			{
				if (tile.isHighlighted)
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Together with GetHighlightedTilesCount this always adds up to tiles.Count.
		/// </summary>
		public int GetNonHighlightedTilesCount()
		{
			var count = 0;

			foreach (var tile in tiles)
			{
				if (!tile.isHighlighted)
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Each tile is followed by a comma and a space, so the text ends with a trailing
		/// separator; no tiles give an empty string.
		/// </summary>
		public override string ToString()
		{
			var result = "";

			foreach (var tile in tiles)
			{
				result += tile + ", ";
			}

			return result;
		}
	}

}
