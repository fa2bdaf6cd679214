using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers.Hearts.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.UI
{
	// Bounces that draw the eye to a changed icon or point count.
	public class UIManager
	{
		public static UIManager Instance { get; } = new UIManager();

		public void PlayUIBouncerLoop(Transform target) => target.DOPunchScale(Vector3.one * 0.2f, 0.4f).SetLoops(2, LoopType.Restart);

		public void PlayPointBouncerLoop(Transform target) => target.DOPunchScale(Vector3.one * 0.3f, 0.3f);
	}

	// A point icon of the popup with its own transition.
	public class PointIcon : MonoBehaviour
	{
		public JTransition transition;
	}

	// The effect of a special card collected from a trick: it starts on the winner's card area.
	public class CardTrickResolutionFx : MonoBehaviour
	{
		public HsPlayerId Winner { get; private set; }
		public HsCardId CardId { get; private set; }

		public void Setup(float discardTime, HsPlayerId winner, HsCardId cardId, List<HsPlayedCard> cards, Transform cardArea)
		{
			Winner = winner;
			CardId = cardId;
			transform.position = cardArea.position;
		}
	}

	// The banner with the winner's name that swings across after a special card.
	public class PlayerNameBanner : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text label;

		public float Width => ((RectTransform)transform).rect.width;

		public float Height => ((RectTransform)transform).rect.height;

		public void Setup(string playerName, HsCardId cardId)
		{
			if (label != null)
			{
				label.text = playerName;
			}
		}
	}

	// Moves its object at a velocity for a time while it swings around an angle on an elliptic curve.
	public class PositionalPendulum : MonoBehaviour
	{
		public Vector2 curve_size;
		public float start_angle;
		private float _seconds;
		private float _elapsed;
		private Vector3 _velocity;
		private Vector3 _angle;

		public void setup(float seconds, Vector3 velocity, Vector3 angle)
		{
			_seconds = seconds;
			_velocity = velocity;
			_angle = angle;
			_elapsed = 0f;
		}

		private void Update()
		{
			if (_elapsed >= _seconds)
			{
				return;
			}
			_elapsed += Time.deltaTime;
			transform.position += _velocity * Time.deltaTime;
			transform.localEulerAngles = _angle * Mathf.Sin(start_angle * Mathf.Deg2Rad + Mathf.PI * 2f * _elapsed / _seconds);
		}
	}

	// A swing of a rotation out to an angle and back, over a time.
	public class RotationalPendulum
	{
		private float _seconds;
		private Vector3 _angle;

		public static RotationalPendulum newInstance(float seconds, Vector3 angle) => new RotationalPendulum { _seconds = seconds, _angle = angle };

		public void apply_to(GameObject target) => target.transform.DOLocalRotate(_angle, _seconds / 2f).SetLoops(2, LoopType.Yoyo);
	}

	// Cards laid around the table's edge (hearts won, trick cards) that the point effects fly from.
	public class HeartsCardPerimeter : CardPerimeter<HeartsCardPerimeter>
	{
	}

	public class TrickCardPerimeter : CardPerimeter<TrickCardPerimeter>
	{
	}

	public class CardPerimeter<T> : MonoBehaviour where T : CardPerimeter<T>
	{
		public static T Instance { get; private set; }

		private void Awake() => Instance = (T)this;

		// The card nearest to a point.
		public HeartsCard GetCardAt(Vector3 position) => GetComponentsInChildren<HeartsCard>(true).OrderBy(c => (c.transform.position - position).sqrMagnitude).First();

		public void ShowCard(HeartsCard card) => card.gameObject.SetActive(true);
	}
}
