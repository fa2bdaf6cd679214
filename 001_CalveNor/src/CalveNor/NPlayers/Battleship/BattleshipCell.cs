/*
 * Holds one board cell's state and visuals: whether it is empty or hit, the ship on it, and the
 * renderers and effects that show that state. Init names the cell and starts it hidden. SetActive
 * turns the sprite and collider on or off together, so a hidden cell can't be touched. OnTouch
 * forwards a finished touch on an interactable cell to the controller as a shot. The hit mark,
 * fire, smoke, sink and uncover effects are each switched on their own by outside callers.
 */
using CalveNor.Utility;
using CalveNor.NPlayers.Battleship.Placement;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	public class BattleshipCell : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer      _spriteRenderer;
		[SerializeField] private BoxCollider2D       _collider;
		[SerializeField] private Touchable           _touchable;
		[SerializeField] private Sprite              _neutralSprite;
		[SerializeField] private Sprite              _hitSprite;
		[SerializeField] private Transizione         _fadeTransition;
		[SerializeField] private SpriteRenderer      _hitMark;
		[SerializeField] private Transizione         _hitMarkTransition;
		[SerializeField] private SpriteRenderer      _hitMarkWater;
		[SerializeField] private Transizione         _hitMarkWaterTransition;
		[SerializeField] private Transizione         _crosshair;
		[SerializeField] private ParticleSystem      _hitMarkFire;
		[SerializeField] private ParticleSystem      _hitMarkSmoke;
		[SerializeField] private GameObject          _shipSinkEffect;
		[SerializeField] private GameObject          _uncoverEffect;
		private bool _isEmpty;
		private bool _hasBeenHit;
		private bool _interactable;
		private ControllerBattleship _controller;

		public bool IsEmpty { get => _isEmpty; set => _isEmpty = value; }
		public Vector2 Position => transform.position;
		public bool HasBeenHit { get => _hasBeenHit; set => _hasBeenHit = value; }
		/// <summary>
		/// Read-only view of the same flag that HasBeenHit sets.
		/// </summary>
		public bool IsHit => _hasBeenHit;
		public BattleshipBoard Board { get; set; }
		/// <summary>The board ship lying on this cell.</summary>
		public BattleshipShip ship;
		/// <summary>
		/// ShipRef reads and writes the same public ship field, so SetColorValidation sees an
		/// assignment made through either name.
		/// </summary>
		public BattleshipShip ShipRef { get => ship; set => ship = value; }
		public BattleshipPlacementShip PlacementShip { get; set; }
		public SpriteRenderer Render => _spriteRenderer;
		public BoxCollider2D Collider => _collider;
		/// <summary>
		/// Starts true and changes only through SetAvailability.
		/// </summary>
		public bool IsAvailable { get; private set; } = true;

		public void SetAvailability(bool available)
		{
			IsAvailable = available;
		}

		/// <summary>Cells held by a ship show they are taken; the others stay white.</summary>
		public void SetColorValidation()
		{
			SetRenderColor(ship != null ? Color.gray : Color.white);
		}

		public void SetColorNeutral()
		{
			SetRenderColor(Color.white);
		}
		private float Scale => transform.localScale.x;



		/// <summary>
		/// For x 3 and y 5 the GameObject is named "Cell 3-5". The cell stays hidden, without
		/// renderer or collider, until SetActive(true) is called.
		/// </summary>
		public void Init(ControllerBattleship controller, int x, int y)
		{
			_controller = controller;
			transform.gameObject.name = $"Cell {x}-{y}";
			SetActive(false);
		}

		public void SetIsEmpty(bool isEmpty)
		{
			_isEmpty = isEmpty;
		}

		/// <summary>
		/// A gray tint marks a cell that ignores touches. This replaces any colour set earlier
		/// through SetRenderColor or SetColorValidation.
		/// </summary>
		public void SetInteractable(bool interactable)
		{
			_interactable = interactable;
			_spriteRenderer.color = interactable ? Color.white : Color.gray;
		}

		public void SetActive(bool enabled)
		{
			_spriteRenderer.enabled = enabled;
			_collider.enabled = enabled;
			// Hiding the cell also turns off a hit mark that is showing. Showing the cell again
			// does not bring the mark back.
			if (_hitMark.enabled && !enabled) // reset for UI editor
				_hitMark.enabled = false;
		}

		public void SetRenderColor(Color color)
		{
			_spriteRenderer.color = color;
		}

		public void ShowHitMark(Color color)
		{
			// The mark is enabled at zero alpha only the first time, so the transition fades it in
			// from transparent. Later calls replay the transition without resetting the colour.
			if (!_hitMark.enabled)
			{
				_hitMark.enabled = true;
				_hitMark.material.color = ColorExtension.WithAlpha(color, 0);
			}

			// StartCoroutine needs this GameObject to be active.
			StartCoroutine(_hitMarkTransition.Show());
		}

		public void OnTouch(Tocco touch)
		{
			// Only the end phase of a touch counts as a shot, so a press that hasn't lifted yet
			// does nothing.
			if (!_interactable || touch.Phase != EnumTouchPhase.END)
				return;
			_controller.ProcessTiroGiocatore(this);
		}

		public bool OverlapPoint(Vector3 point)
		{
			return _collider.OverlapPoint(point);
		}

		public void SetFireEnabled(bool enabled)
		{
			if (enabled)
				_hitMarkFire.Play();
			else
				_hitMarkFire.Stop();
		}

		public void SetSmokeEnabled(bool enabled)
		{
			// Smoke only turns its emission module on or off. Fire uses Play and Stop instead.
			var emission = _hitMarkSmoke.emission;
			emission.enabled = enabled;
		}

		public void SetSinkEffectEnabled(bool enabled)
		{
			// The effect objects are optional. If one is unassigned, the call does nothing.
			if (!_shipSinkEffect)
				return;
			_shipSinkEffect.SetActive(enabled);
		}

		public void SetUncoverEffectEnabled(bool enabled)
		{
			if (!_uncoverEffect)
				return;
			_uncoverEffect.SetActive(enabled);
		}
	}
}
