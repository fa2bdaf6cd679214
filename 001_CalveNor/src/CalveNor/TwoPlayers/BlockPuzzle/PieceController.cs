using System;
using System.Collections;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
	/// <summary>
	/// The pieces in play, and their moves.
	/// </summary>
	public class PieceController
	{
		public static readonly PieceController instance = new PieceController();

		public bool Exists(PieceInfo info)
		{
			return BlockPuzzleController.instance.alivePieces.Exists(p => p.Data == info);
		}

		public static PieceMover MovePiece(PieceInfo info, Transform pivot, GameObject piece, bool toSlot)
		{
			PieceMover mover = piece.AddComponent<PieceMover>();
			mover.pivot = pivot;
			mover.toSlot = toSlot;
			return mover;
		}
	}

	/// <summary>
	/// Moves a piece from one point to another over some seconds.
	/// </summary>
	public class PieceMover : MonoBehaviour
	{
		public bool returningToPivot;
		public bool toSlot;
		public bool enlarged;
		public Transform pivot;

		public void MoveForSeconds(Vector3 from, Vector3 to, float seconds, Action done)
		{
			StartCoroutine(MoveRoutine(from, to, seconds, done));
		}

		private IEnumerator MoveRoutine(Vector3 from, Vector3 to, float seconds, Action done)
		{
			for (float t = 0; t < seconds; t += Time.deltaTime)
			{
				transform.position = Vector3.Lerp(from, to, t / seconds);
				yield return null;
			}
			transform.position = to;
			done?.Invoke();
		}
	}

	/// <summary>
	/// The tray: the piece in the finger, and the third one dealt.
	/// </summary>
	[Serializable]
	public class HolderController
	{
		public Piece selectedPiece;
		public Piece nextPiece3;

		public bool IsSelectedPiece(Piece piece) => piece == selectedPiece;
	}

	/// <summary>
	/// What the player has reached, for the app's level-complete checks.
	/// </summary>
	public static class CalveNorGameState
	{
		public static void RecheckLevelComplete_gained_streak_higher_than(int streak, LevelControllerExt game)
		{
			PlayerPrefs.SetInt(game.GetType().Name + "_gained_streak_higher_than_" + streak, 1);
		}
	}

	public static class PieceColors
	{
		/// <summary>
		/// The colour a tile shows: the piece's colour through the tile picture's tint.
		/// </summary>
		public static Color getRealColor(this SpriteRenderer sprite, Color color) => sprite.color * color;
	}
}
