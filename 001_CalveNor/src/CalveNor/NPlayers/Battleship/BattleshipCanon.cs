/*
 * Drives a cannon that can show and hide, turn toward a target and fire a single reused cannonball
 * along an arc. Awake spawns the ball once, hidden and shrunk. Shoot shakes and squashes the
 * cannon, flies the ball between two temporary marker objects, spawns an impact effect, and puts
 * the ball back before calling the caller's callback. LookAt and Shoot each report completion
 * through a callback, so callers can chain them.
 */
using System;
using DG.Tweening;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.Utils;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	public partial class BattleshipCanon : MonoBehaviour
	{
		[SerializeField]
		private Player _player;

		[SerializeField]
		[Header("Renderers")]
		private SpriteRenderer _baseRenderer;

		[SerializeField]
		private SpriteRenderer _bodyRenderer;

		[SerializeField]
		private SpriteRenderer _mouthRenderer;

		[Header("References")]
		[SerializeField]
		private GameObject _canonBody;

		[SerializeField]
		private Shaker _shaker;

		[SerializeField]
		private SquashStretch _squash;

		[SerializeField]
		private Transizione _transition;

		[SerializeField]
		private GameObject _canonballPrefab;

		[SerializeField]
		private ParticleSystem _shootParticle;

		[SerializeField]
		[Header("Config")]
		private float _lookAtAnimationTime;

		[SerializeField]
		private float _canonballAirTime;

		[SerializeField]
		private AnimationCurve _canonballSizeCurve;

		private GameObject _canonball;

		public Player Player
		{
			get
			{
				return this._player;
			}
		}

		/// <summary>The ball's point on an arc from start to end, as far along as the straight move has brought it; the arc peaks at a quarter of the way's length.</summary>
		public static Vector3 GetArchPosition(Transform start, Transform end, Vector3 position)
		{
			float length = Vector3.Distance(start.position, end.position);
			// t is the fraction of the straight way already covered, clamped to 0..1 and treated
			// as 1 for a zero-length way. With length 8 and the ball 4 from start, t = 0.5,
			// sin(pi/2) = 1, and the lift is 8 * 0.25 = 2.
			float t = length > 0f ? Mathf.Clamp01(Vector3.Distance(start.position, position) / length) : 1f;
			return Vector3.Lerp(start.position, end.position, t) + Vector3.up * Mathf.Sin(t * Mathf.PI) * length * 0.25f;
		}

		/// <summary>
		/// The ball is spawned once and reused by every Shot. Zero scale and inactive keep it
		/// unseen until Shoot enables it and the size curve grows it.
		/// </summary>
		private void Awake()
		{
			this._canonball = ObjectUtils.SpawnObject(this._canonballPrefab, this._canonballPrefab.transform.position, Quaternion.identity);
			this._canonball.transform.localScale = Vector3.zero;
			this._canonball.SetActive(false);
		}

		public void Show()
		{
			base.gameObject.SetActive(true);
			TweenUtils.RevealGameObject(this._canonBody, 0.3f, null, false, false);
		}

		public void Hide()
		{
			TweenUtils.HideGameObject(this._canonBody, 0.3f, delegate()
			{
				base.gameObject.SetActive(false);
			}, false, false);
		}

		public void LookAt(Transform target, Action callback)
		{
			// The target point is flattened to the cannon's own height so the turn stays level
			// instead of tipping the barrel.
			Vector3 vector = new Vector3(target.position.x, base.transform.position.y, target.position.z);
			DG.Tweening.Tween tween = base.transform.DOLookAt(vector, this._lookAtAnimationTime, AxisConstraint.None, new Vector3?(Vector3.up));
			tween.SetDelay(0.2f);
			tween.OnComplete(delegate()
			{
				callback();
			});
		}

		public void Shoot(Transform target, Action callback)
		{
			// The start marker is parented to the cannon and pushed 1.5 units along its local z
			// from the ball's position. The end marker copies the target's world position, so the
			// landing point is fixed when the shot starts.
			Transform transform = new GameObject().transform;
			transform.parent = this.transform;
			transform.position = this._canonball.transform.position;
			transform.localPosition += new Vector3(0f, 0f, 1.5f);
			Transform transform2 = new GameObject().transform;
			transform2.position = target.transform.position;
			this._canonball.SetActive(true);
			this._shaker.Shake();
			this._squash.Squash();
			this._transition.Transition(1);
			Transform startPoint = transform;
			Transform endPoint = transform2;
			Transform ballParent = this._canonball.transform.parent;
			Vector3 ballLocalPosition = this._canonball.transform.localPosition;
			// During flight the ball hangs under the cannon's parent, so the cannon's own motion
			// does not drag it; its old parent and local position are restored on completion.
			this._canonball.transform.SetParent(this.transform.parent);
			DG.Tweening.Tween tween = null;
			// Each frame DOMove sets the straight-line position first; OnUpdate then replaces it
			// with the arced point and scales the ball by the size curve at the tween's elapsed
			// fraction, times 0.5.
			tween = this._canonball.transform.DOMove(endPoint.position, this._canonballAirTime, false).OnUpdate(delegate()
			{
				if (endPoint == null)
				{
					return;
				}
				this._canonball.transform.position = BattleshipCanon.GetArchPosition(startPoint, endPoint, this._canonball.transform.position);
				this._canonball.transform.localScale = this._canonballSizeCurve.Evaluate(tween.ElapsedPercentage()) * Vector3.one * 0.5f;
			});
			tween.OnComplete(delegate()
			{
				// The impact effect spawns 1 unit above the target. After that the markers are
				// destroyed and the ball is hidden and returned before the callback runs.
				UnityEngine.Object.Instantiate<ParticleSystem>(this._shootParticle, target.transform.position + Vector3.up * 1f, Quaternion.identity);
				ObjectUtils.Destroy(true, endPoint.gameObject);
				ObjectUtils.Destroy(true, startPoint.gameObject);
				this._canonball.SetActive(false);
				this._canonball.transform.SetParent(ballParent);
				this._canonball.transform.localPosition = ballLocalPosition;
				callback();
			});
		}
	}
}
