/*
 * Holds the inspector-facing configuration for animating a GameObject in (entry) and out (exit).
 * Each direction has a FullAnimation that bundles optional scale, movement, rotation, opacity and
 * sound tracks with start and finish events. Hidden serialized fields cache the component's own
 * references and starting opacity, and public flags expose whether an entry or exit is running.
 * Many private bool fields carry no data and exist only so their attributes draw spacing, headers,
 * lines and buttons. Several EnableIf conditions name members such as IsPlaying.
 */
using System;
using UnityEngine;

public partial class JTransition : MonoBehaviour
{
	[Header("Options")]
	[Tooltip("Independent of Time.timeScale")]
	public bool timeIndependent;

	[Tooltip("If it doesn't have to move (like the UI) leave it static. This allows you to have animations that always start from the same point.")]
	public bool isStatic;

	// The sprite a hidden piece shows, and the sprites of its reveal.
	public Sprite transitionSprite;
	public Sprite[] sprites;

	/// <summary>
	/// A placeholder bool whose only job is to carry the spacing attribute above it. Renaming or
	/// removing such a field discards that layout element but changes no behaviour.
	/// </summary>
	[SerializeField]
	[SpaceStackable(0)]
	private bool inspector_spaceAttribute_37;

	/// <summary>
	/// Acts as a foldout-style switch: every field marked EnableIf("ENTRY") below is only editable
	/// while this is on.
	/// </summary>
	[ToggleButton(null, 0, 1, 2)]
	public bool ENTRY;

	[HeaderStackable("Opzioni", 11, true)]
	[SerializeField]
	[EnableIf("ENTRY", false)]
	private bool inspector_header_36;

	[Tooltip("Si anima ogni volta che il GameObject si attiva")]
	[ToggleLeft]
	[EnableIf("ENTRY", false)]
	public bool onEnable;

	[EnableIf("ENTRY", false)]
	[Tooltip("Si anima una volta sola quando si attiva")]
	[ToggleLeft]
	public bool onStart;

	[EnableIf("ENTRY", false)]
	[LineHorizontalStackable]
	[SerializeField]
	private bool inspector_lineaOrizzontale_44;

	[EnableIf("ENTRY", false)]
	[Colored(-1f, 1f, 0.5f, 0.2f, 0.1f, 20, 0, 110, 0)]
	public FullAnimation entryAnimation;

	/// <summary>
	/// The button is editable only while ENTRY is on and IsPlaying holds. Its label is "Appear" and
	/// it names "AppearButton".
	/// </summary>
	[EnableIf("ENTRY && IsPlaying", false)]
	[ButtonInspector("AppearButton", "Appear", 0, 1, 1.6f, false, false, true)]
	[Colored(-1f, 1f, 0.5f, 0.2f, 0.1f, 20, 0, 2, 20)]
	[SerializeField]
	private bool inspector_bottone_81;

	[SerializeField]
	[SpaceStackable(0)]
	[EnableIf("ENTRY && IsPlaying", false)]
	private bool inspector_spaceAttribute_50;

	[SpaceStackable(20)]
	[SerializeField]
	private bool inspector_spaceAttribute_42;

	/// <summary>
	/// Plays the same gating role for the exit fields that ENTRY plays for the entry fields.
	/// </summary>
	[ToggleButton(null, 0, 1, 2)]
	public bool EXIT;

	[HeaderStackable("Options", 11, true)]
	[SerializeField]
	[EnableIf("EXIT", false)]
	private bool inspector_header_2;

	[EnableIf("EXIT", false)]
	[ToggleLeft]
	[Tooltip("This is actually not used at runtime, rather the boolean that is passed to Disappear is what determines this!")]
	public bool disableOnExit;

	[EnableIf("EXIT", false)]
	[LineHorizontalStackable]
	[SerializeField]
	private bool inspector_lineaOrizzontale_24;

	[EnableIf("EXIT", false)]
	[Colored(-1f, 0.2f, 0.5f, 1f, 0.1f, 20, 0, 90, 0)]
	public FullAnimation exitAnimation;

	[ButtonInspector("DisappearButton", "Disappear", 0, 1, 1.6f, false, false, true)]
	[EnableIf("EXIT && IsPlaying", false)]
	[Colored(-1f, 0.2f, 0.5f, 1f, 0.1f, 20, 0, 2, 20)]
	[SerializeField]
	private bool inspector_bottone_821;

	[EnableIf("EXIT && IsPlaying", false)]
	[SpaceStackable(0)]
	[SerializeField]
	private bool inspector_spaceAttribute_59;

	[SpaceStackable(20)]
	[SerializeField]
	private bool inspector_spaceAttribute_3;

	/// <summary>
	/// Stays serialized but hidden, so its value persists in the scene or prefab without being
	/// editable in the inspector.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private float initialOpacity;

	[SerializeField]
	[HideInInspector]
	private ElementoGrafico graphicElement;

	[SerializeField]
	[HideInInspector]
	private GameObject myGameObject;

	[SerializeField]
	[HideInInspector]
	private Transform myTransform;

	/// <summary>
	/// Public and hidden, so other scripts can read or set it while the inspector does not show it.
	/// </summary>
	[HideInInspector]
	public bool isAppearing;

	[HideInInspector]
	public bool isDisappearing;

	/// <summary>
	/// Private with no SerializeField, so Unity does not save it and it starts as false on every
	/// load.
	/// </summary>
	private bool isUI;

	/// <summary>
	/// Marked NonSerialized, so it is never saved and reads false again after each load, even
	/// though it is public.
	/// </summary>
	[NonSerialized]
	public bool initialized;

	private bool isApplicationQuitting;

	/// <summary>
	/// Pairs each track's enable toggle (SCALE, MOVEMENT, …) with its settings; the settings field
	/// is only editable while its toggle is on.
	/// </summary>
	[Serializable]
	public class FullAnimation
	{
		[ToggleLeft]
		public bool SCALE;

		[EnableIf("SCALE", false)]
		[Colored(-1f, -1f, -1f, -1f, 1f, 0f, 0f, 20, 12)]
		public ScaleAnimation scale;

		[SpaceStackable(0)]
		[SerializeField]
		private bool inspector_spaceAttribute_50;

		[SerializeField]
		[SpaceStackable(0)]
		[EnableIf("SCALE", false)]
		private bool inspector_spaceAttribute_51;

		[ToggleLeft]
		public bool MOVEMENT;

		[Colored(-1f, -1f, -1f, -1f, 1f, 0f, 0f, 20, 12)]
		[EnableIf("MOVEMENT", false)]
		public MovementAnimation movement;

		[SpaceStackable(0)]
		[SerializeField]
		private bool inspector_spaceAttribute_52;

		[SpaceStackable(0)]
		[EnableIf("MOVEMENT", false)]
		[SerializeField]
		private bool inspector_spaceAttribute_53;

		[ToggleLeft]
		public bool ROTATION;

		[Colored(-1f, -1f, -1f, -1f, 1f, 0f, 0f, 20, 12)]
		[EnableIf("ROTATION", false)]
		public RotationAnimation rotation;

		[SpaceStackable(0)]
		[SerializeField]
		private bool inspector_spaceAttribute_54;

		[SerializeField]
		[EnableIf("ROTATION", false)]
		[SpaceStackable(0)]
		private bool inspector_spaceAttribute_55;

		[ToggleLeft]
		public bool OPACITY;

		[EnableIf("OPACITY", false)]
		[Colored(-1f, -1f, -1f, -1f, 1f, 0f, 0f, 20, 12)]
		public OpacityAnimation opacity;

		[SerializeField]
		[SpaceStackable(0)]
		private bool inspector_spaceAttribute_58;

		[SerializeField]
		[EnableIf("OPACITY", false)]
		[SpaceStackable(0)]
		private bool inspector_spaceAttribute_59;

		[ToggleLeft]
		public bool SOUND;

		[Colored(-1f, -1f, -1f, -1f, 1f, 0f, 0f, 20, 12)]
		[EnableIf("SOUND", false)]
		public SoundParameters sound;

		[SpaceStackable(20)]
		[SerializeField]
		private bool inspector_spaceAttribute_56;

		/// <summary>
		/// Serialized event wrappers for the start and end of this animation.
		/// </summary>
		public WrappedEvent animationStartedEvent;

		public WrappedEvent animationFinishedEvent;

		[SpaceStackable(0)]
		[SerializeField]
		private bool inspector_spaceAttribute_79;

		[SerializeField]
		[SpaceStackable(0)]
		private bool inspector_spaceAttribute_80;
	}

	/// <summary>
	/// Groups an array of clips with pitch, pitch randomisation and volume.
	/// </summary>
	[Serializable]
	public class SoundParameters
	{
		public AudioClip[] sound;

		public float pitch;

		public float randomPitch;

		/// <summary>
		/// Range(0, 2) limits the inspector slider to 0–2. It does not clamp values set from code.
		/// </summary>
		[Range(0, 2)]
		public float volume;
	}

	/// <summary>
	/// Adds no fields, so its serialized data is only the inherited parameters.
	/// </summary>
	[Serializable]
	public class ScaleAnimation : Animation
	{
	}

	[Serializable]
	public class RotationAnimation : Animation
	{
	}

	[Serializable]
	public class MovementAnimation : Animation
	{
		/// <summary>
		/// Unity stores enum fields by their integer value, so changing 0 or 1 would remap values
		/// already saved in assets.
		/// </summary>
		public enum MovementType
		{
			Vector = 0,
			Position = 1
		}

		[Colored(-1f, -1f, -1f, -1f, 1f, -10f, 0f, 5f, 2f)]
		[Tooltip("VECTOR: position relative to the gameObject\nPOSITION: position determined by another Transform")]
		[Space(10f)]
		public MovementType movementType;

		[EnableIf("IsMovementVector", false)]
		[Colored(-1f, -1f, -1f, -1f, 1f, -10f, 0f, 0f, 2f)]
		[Tooltip("Use local coordinates instead of global ones")]
		public bool localCoordinates;

		/// <summary>
		/// Editable only when IsMovementPosition holds. The tooltip says the Transform gives the
		/// start position on entry and the end position on exit.
		/// </summary>
		[Colored(-1f, -1f, -1f, -1f, 1f, -10f, 0f, 0f, 5f)]
		[Tooltip("ENTRY: position at the start of the animation\nEXIT: position at the end of the animation")]
		[EnableIf("IsMovementPosition", false)]
		public Transform movementPosition;
	}

	[Serializable]
	public class OpacityAnimation : Animation
	{
		/// <summary>
		/// RangeStackable(0, 1) keeps the inspector value between fully transparent and fully
		/// opaque.
		/// </summary>
		[Space(10f)]
		[Tooltip("ENTRY: opacity at the start of the animation\nEXIT: opacity at the end of the animation")]
		[RangeStackable(0, 1)]
		[Colored(-1f, -1f, -1f, -1f, 1f, -10f, 0f, 5f, 2f)]
		public float opacity;

		[Colored(-1f, -1f, -1f, -1f, 1f, -10f, 0f, 0f, 5f)]
		[Tooltip("Material properties to change over time. _Color / _Cutoff / _Dissolve ...")]
		[EnableIf("hasMaterial", false)]
		public string colorPropertyName;

		/// <summary>
		/// Private and not marked SerializeField, so Unity never saves it. It starts false on every
		/// load and gates colorPropertyName through EnableIf.
		/// </summary>
		private bool hasMaterial;
	}

	/// <summary>
	/// Common base for every track type; each subclass inherits its timing data through parameters.
	/// </summary>
	[Serializable]
	public class Animation
	{
		public AnimationParameters parameters;
	}
}
