/*
 * Shows one card on the table: it holds the card's id and draw order, tweens its position and
 * tint, and shows or hides its face. Without a face object the card counts as hidden, and flipping
 * it does nothing.
 */
using CalveNor.NPlayers.Hearts.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

namespace CalveNor.NPlayers.Hearts
{
	// A card on the table: its id, face and draw order.
	public class HeartsCard : MonoBehaviour
	{
		public HsCardId CardId = HsCardId.Invalid;
		public int sortingOrder;
		public SortingGroup sortingGroup;
		public GameObject face;

		public HsCardId cellId => CardId;

		public bool Revealed => face != null && face.activeSelf;

		public Tween DoTransform(Vector3 position, float seconds) => transform.DOMove(position, seconds);

		public Tween DoColor(Color color, float seconds) => GetComponentInChildren<SpriteRenderer>(true)?.DOColor(color, seconds);

		public void FlipFace(bool revealed)
		{
			if (face != null)
			{
				face.SetActive(revealed);
			}
		}
	}
}
