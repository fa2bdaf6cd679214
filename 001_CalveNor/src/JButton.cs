using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using System.Diagnostics;
using System;
using System.Linq;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

/// <summary>
/// Apply on a GameObject the JButton component to add interaction capability!
/// </summary>
public partial class JButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerExitHandler {

//// FIELDS /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////// FIELDS ////

	#region FIELDS

	[OnValueChanged("ActiveValueChangedInInspector")][SerializeField][ToggleButton("ACTIVE", 0f, 1f, 1.25f)]
	bool active;

	[SerializeField][Header("Interaction")][Tooltip("Can you interact? Check it if you want to avoid being able to click before the pop-up animation is over")]
	internal bool interactable;

	public bool lockButtonAfterInteraction;

	public float lockButtonDuration;

	[Tooltip("Print log? Automatically disabled in release builds.")]
	public bool debug;

	[Tooltip("When parent is scrolling and start a tap, ignore that tap (if velocity greater than threshold)!")]
	public bool avoidTapsWhenScrolling;

	[Tooltip("Try to avoid canceling taps just because finger moves a tiny bit!")]
	public bool beLenientInCancelingDueToScrollStart;

	[Tooltip("Enable logging (in non-release-builds) around avoidTapsWhenScrolling + beLenientInCancelingDueToScrollStart logic")]
	public bool debugAdvancedTapConsiderations;

	[Tooltip("Deprecated! No longer being used for now!")]
	public float avoidTapsWhenScrollingVelocityThreshold;

	bool ignoringThisTap;

	[Header("References")][SerializeField]
	GameObject inactiveButtonState;

	[SerializeField][Tooltip("Set a touchable if you want to use the Button outside the UI")]
	Touchable touchable;

	[EnableIf("HasTouchable", false)][ButtonInspector("SetTouchable", null, 0f, 1f, 1.25f, true, false, false)][SerializeField]
	bool inspector_bottone_280;

	[ButtonInspector("RemoveTouchable", null, 0f, 1f, 1.25f, true, false, false)][EnableIf("HasTouchable", false)][SerializeField]
	bool inspector_bottone_281;

	[SpaceStackable][SerializeField]
	bool inspector_spaceAttribute_266;

	[ToggleLeft][FormerlySerializedAs("SUONO")]
	public bool SOUND;

	[Colored(-1, -1, -1, -1, 1, 0, 0, 20, 10)][FormerlySerializedAs("suono")][EnableIf("SOUND", false)]
	public JButton.Sound sound;

	[SerializeField][SpaceStackable]
	bool inspector_spaceAttribute_261;

	[EnableIf("HasLongPress", false)][Tooltip("Time before activating the longpress")][FormerlySerializedAs("sogliaLongPress")]
	public float longPressThreshold;

	public JButton.Callback callback;

	[SpaceStackable][SerializeField]
	bool inspector_spaceAttribute_2636;

	[FormerlySerializedAs("elementi")][Reordable][Colored(-1, -1, -1, -1, 1, 0, 0, 0, -20)]
	public List<JButton.Element> elements;

	[ButtonInspector("AddElement", "Add element")][SerializeField]
	bool inspector_bottone_196;

	[Header("Foreground (content) elements to adjust color of when deactivating")]
	public List<UnityEngine.UI.Graphic> foregroundElements;

	public Color foregroundColorWhenDeactivated;

	List<Color> initialForegroundColors;

	bool pressed;
	float timerPressed;
	bool hasPressed;
	bool hasTapped;
	bool hasLongPressed;
	bool hasExit;
	ScrollRect scrollRect;
	bool isInsideScrollRect;
	bool hasDragged;
	bool hasCanceled;
	bool isApplicationQuitting;

	#endregion


//// HELPER METHODS ///////////////////////////////////////////////////////////////////////////////////////////////////////////// HELPER METHODS ////

	#region HELPER METHODS

    /// <summary>
    /// Returns if the button is currently active or not
    /// </summary>
    /// <returns></returns>
    public bool IsActive() {
		return active;
	}

	/// <summary>
	/// Returns if the button is interactable or not
	/// </summary>
	/// <returns></returns>
	public bool IsInteractable() {
		return interactable;
	}

    /// <summary>
    /// Whether tries to avoid canceling taps when scrolling only slightly the ScrollRect
    /// </summary>
    bool BeLenientInCancelingDueToScrollStart {
		get {
			// With no parent ScrollRect, lenient mode is always off.
			if(scrollRect == null) {
				return false;
			}
			return beLenientInCancelingDueToScrollStart;
		}
	}

	/// <summary>
	/// Returns true if the Button is assigned to a Touchable object, useful to hide stuff in the inspector
	/// </summary>
	/// <returns></returns>
	private bool HasTouchable() {
		return touchable != null;
	}

	/// <summary>
	/// Returns true if the Button has a long-press event scripted, useful to hide stuff in the inspector
	/// </summary>
	/// <returns></returns>
	private bool HasLongPress() {
		return callback.onLongPress.HasEvents();
	}

	/// <summary>
	/// Whether the user has dragged (scrolled) since pressing the button
	/// </summary>
	public bool HasDragged {
		get {
			return hasDragged;
		}
	}

	/// <summary>
	/// Removes the touchable
	/// </summary>
	public void RemoveTouchable() {
		touchable = null;
	}

	/// <summary>
	/// Sets the touchable used to interact outside the UI
	/// </summary>
	/// <param name="touchable"></param>
	public void SetTouchable(Touchable touchable) {
		this.touchable = touchable;
	}

	/// <summary>
	/// Sets the touchable from the inspector
	/// </summary>
	public void SetTouchable() {
		touchable = GetComponent<Touchable>();
	}

	#endregion


//// CLASSES /////////////////////////////////////////////////////////////////////////////////////////////////////////////////// CLASSES ////

	#region CLASSES

    /// <summary>
    /// Container of animations
    /// </summary>
    [Serializable]
	public partial class Element {
		[HideInInspector]
		public string nome;
		[NoLabel]
		[OnValueChanged("UpdateGraphicElement")]
		[Header("Drag and drop the component to animate here!")]
		public GameObject gameObject;

        [EnableIf("MissingGameObjectComponent", false)][SerializeField][HeaderStackable("<color=yellow>▲ Add an item here!</color>", fontSize : 11)]
        bool inspector_header_61;

        [HideInInspector]
		public UnityEngine.UI.Graphic graphic;

        [HeaderStackable("<color=yellow>▲ The element has no graphic component. I'll ignore the color animation.</color>", fontSize : 11)]
		[EnableIf("MissingGraphicComponent && !MissingGameObjectComponent", false)][SerializeField]
        bool inspector_header_11;

		[EnableIf("MissingGraphicComponent && !MissingGameObjectComponent", false)][ButtonInspector("UpdateGraphicElement", "Double-check")][SerializeField]
        bool inspector_header_13;


        [FormerlySerializedAs("SCALA")][Space(10)][ToggleLeft]
		public bool SCALE;

		[FormerlySerializedAs("scala")][EnableIf("SCALE", false)][Colored(-1, -1, -1, -1, 1, -10, 0, 20, 10)]
		public Scale scale;

        [FormerlySerializedAs("MOVIMENTO")][Space(20)][ToggleLeft]
		public bool MOVEMENT;

		[FormerlySerializedAs("movimento")][EnableIf("MOVEMENT", false)][Colored(-1, -1, -1, -1, 1, -10, 0, 20, 10)]
		public Movement movement;

        [FormerlySerializedAs("ROTAZIONE")][Space(20)][ToggleLeft]
		public bool ROTATION;

		[FormerlySerializedAs("rotazione")][EnableIf("ROTATION", false)][Colored(-1, -1, -1, -1, 1, -10, 0, 20, 10)]
		public Rotation rotation;

        [FormerlySerializedAs("COLORE")][Space(20)][ToggleLeft]
		public bool COLOR;

		[FormerlySerializedAs("colore")][EnableIf("COLOR", false)][Colored(-1, -1, -1, -1, 1, -10, 0, 20, 10)]
		public Colore color;
		[Space(25)][SerializeField][SpaceStackable]
        bool inspector_spaceAttribute_103;

		/// <summary>
		/// Returns true if the element has no UI.Graphic component
		/// </summary>
		/// <returns></returns>
		private bool MissingGraphicComponent() {
			return graphic == null;
		}

		/// <summary>
		/// Returns true if the element has no GameObject component
		/// </summary>
		/// <returns></returns>
		private bool MissingGameObjectComponent() {
			return gameObject == null;
		}

		/// <summary>
		/// Sets the graphic component if possible
		/// </summary>
		public void UpdateGraphicElement() {
			if(gameObject == null) {
				return;
			}
			UnityEngine.UI.Graphic currentGraphic = gameObject.GetComponent<UnityEngine.UI.Graphic>();
			if(currentGraphic != null) {
				graphic = currentGraphic;
			}
		}

		/// <summary>
		/// Container for Scale Animation
		/// </summary>
		[Serializable]
		public class Scale : Element.Animation {
			[Tooltip("If TRUE it does not modify the scale but the width and the height, useful for not deforming the corners. Use ONLY on RectTransform!")]
			public bool useRectTransform = false; // if TRUE it does not modify the scale but the width and the height, useful for not deforming the corners

            [EnableIf("!IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)][SerializeField][HeaderStackable("The element will revert to the initial scale.", fontSize : 11, topPadding : true)][Colored(-1, -1, -1, -1, 1, -25, 0, 5, 5)]
            bool inspector_header_225;
        }

		/// <summary>
		/// Container for Movement Animation
		/// </summary>
		[Serializable]
		public class Movement : Element.Animation {

            [EnableIf("!IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)][SerializeField][HeaderStackable("The item will return to its initial position.", fontSize : 11, topPadding : true)][Colored(-1, -1, -1, -1, 1, -25, 0, 5, 5)]
            bool inspector_header_225;

        }

		/// <summary>
		/// Container for Rotation Animation
		/// </summary>
		[Serializable]
		public class Rotation : Element.Animation {

            [EnableIf("!IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)][SerializeField][HeaderStackable("The element will return to the initial rotation.", fontSize : 11, topPadding : true)][Colored(-1, -1, -1, -1, 1, -25, 0, 5, 5)]
            bool inspector_header_225;
        }

		/// <summary>
		/// Container for Color Animation
		/// </summary>
		[Serializable]
		public class Colore : Element.Animation {
            [FormerlySerializedAs("valorePremuto")][Colored(-1, -1, -1, -1, 1, -25, 0, 5, 5)][EnableIf("IsEditingPress", false)][Tooltip("Color when the button is pressed")]
            public Color pressedValue;

            [Tooltip("Color when the button is deactivated")][FormerlySerializedAs("valoreDisattivato")][Colored(-1, -1, -1, -1, 1, -25, 0, 5, 5)][EnableIf("IsEditingDeactivate", false)]
            public Color deactivatedValue;

            [Tooltip("Initial color")][FormerlySerializedAs("valoreIniziale")][ReadOnly][Colored(-1, -1, -1, -1, 1, -25, 0, 5, 5)][EnableIf("IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)]
            public Color initialValue;

            [EnableIf("!IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)][SerializeField][Colored(-1, -1, -1, -1, 1, -25, 0, 5, 5)][HeaderStackable("The element will return to the initial color.", fontSize : 11, topPadding : true)]
            bool inspector_header_225;
        }

		/// <summary>
		/// Container for Animation properties
		/// </summary>
		[Serializable]
		public class Animation {

			[NoLabel]
            public JButton.AnimationType animationType;
            [EnableIf("IsEditingPress", false)]
            [Tooltip("Press: touch on the button")][Unfold]
            public AnimationParameters onPress;
            [EnableIf("IsEditingRelease", false)]
            [Tooltip("Press: touch presses the button correctly")][Unfold]
            public AnimationParameters onRelease;
            [EnableIf("IsEditingCancel", false)]
            [Tooltip("Cancel: touch exits the button")][Unfold]
            public AnimationParameters onCancel;
            [EnableIf("IsEditingActivate", false)]
            [Tooltip("Activate: button is activated")][Unfold]
            public AnimationParameters onActivate;
            [EnableIf("IsEditingDeactivate", false)]
            [Tooltip("Deactivate: button is deactivated")][Unfold]
            public AnimationParameters onDeactivate;

            [SerializeField][SpaceStackable]
            bool inspector_spaceAttribute_203;

            /// <summary>
            /// Whether the application is in Play-Mode
            /// </summary>
            /// <returns></returns>
            bool IsPlaying() {
				return Application.isPlaying;
			}

			/// <summary>
			/// Whether the Press parameters are selected for editing
			/// </summary>
			/// <returns></returns>
			bool IsEditingPress() {
				return animationType == JButton.AnimationType.Press;
			}

			/// <summary>
			/// Whether the Release parameters are selected for editing
			/// </summary>
			/// <returns></returns>
			bool IsEditingRelease() {
				return animationType == JButton.AnimationType.Release;
			}

			/// <summary>
			/// Whether the Cancel parameters are selected for editing
			/// </summary>
			/// <returns></returns>
			bool IsEditingCancel() {
				return animationType == JButton.AnimationType.Cancel;
			}

			/// <summary>
			/// Whether the Activate parameters are selected for editing
			/// </summary>
			/// <returns></returns>
			bool IsEditingActivate() {
				return animationType == JButton.AnimationType.Activate;
			}

			/// <summary>
			/// Whether the Deactivate parameters are selected for editing
			/// </summary>
			/// <returns></returns>
			bool IsEditingDeactivate() {
				return animationType == JButton.AnimationType.Deactivate;
			}

			/// <summary>
			/// Get the right AnimationParams to me modified for the selected base JButton.AnimationType
			/// </summary>
			/// <param name="animationType"></param>
			/// <returns></returns>
			public AnimationParameters GetParametersInBaseAnimationType(JButton.AnimationType animationType) {
				// An unknown type returns null. Callers skip null, so nothing runs.
				switch (animationType) {
					case JButton.AnimationType.Press:
						return onPress;
					case JButton.AnimationType.Release:
						return onRelease;
					case JButton.AnimationType.Cancel:
						return onCancel;
					case JButton.AnimationType.Deactivate:
						return onDeactivate;
					case JButton.AnimationType.Activate:
						return onActivate;
					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Initializes all the values
		/// </summary>
		/// <param name="isActive"></param>
		public void InitializeValues(bool isActive = false) {
			SetInitialValues();
			// The instant flag skips tweening, so the element jumps straight to the resting look
			// for the given state.
			DoAnimation(isActive ? JButton.AnimationType.Activate : JButton.AnimationType.Deactivate, true);
		}
	}

	/// <summary>
	/// Overloaded UnityEvent
	/// </summary>
	[Serializable]
	public class Callback {
        public WrappedEvent
            onTap = new WrappedEvent(),
            onLongPress = new WrappedEvent(),
            onPress = new WrappedEvent(),
            onKeep = new WrappedEvent(),
            onRelease = new WrappedEvent(),
            onExit = new WrappedEvent(),
            onBeginDrag = new WrappedEvent(),
            onDrag = new WrappedEvent(),
            onEndDrag = new WrappedEvent(),
            onActivate = new WrappedEvent(),
            onDeactivate = new WrappedEvent();
    }

    /// <summary>
    /// Container for Sound properties
    /// </summary>
    [Serializable]
    public class Sound {
        [NoLabel]
        public JButton.Sound.SoundType soundTypeSelected;

        [Tooltip("Press: touch on the button")][EnableIf("IsEditingPress", false)][Unfold]
        public JButton.SoundParameters onPress;
        [Tooltip("Tap: tap on the button")][EnableIf("IsEditingTap", false)][Unfold]
        public JButton.SoundParameters onTap;
        [Tooltip("LongPress: longPress on the button")][EnableIf("IsEditingPressLongPress", false)][Unfold]
        public JButton.SoundParameters onLongPress;
        [Tooltip("Cancel: exit from the button")][EnableIf("IsEditingCancel", false)][Unfold]
        public JButton.SoundParameters onCancel;
        [Tooltip("Activate: upon activation of the button")][EnableIf("IsEditingActivate", false)][Unfold]
        public JButton.SoundParameters onActivate;
        [Tooltip("Deactivate: on button deactivation")][EnableIf("IsEditingDeactivate", false)][Unfold]
        public JButton.SoundParameters onDeactivate;

        /// <summary>
        /// Whether the Press sound is selected for editing
        /// </summary>
        /// <returns></returns>
        bool IsEditingPress() {
            return soundTypeSelected == JButton.Sound.SoundType.OnPress;
        }

        /// <summary>
        /// Whether the Tap sound is selected for editing
        /// </summary>
        /// <returns></returns>
        bool IsEditingTap() {
            return soundTypeSelected == JButton.Sound.SoundType.OnTap;
        }

        /// <summary>
        /// Whether the LongPress sound is selected for editing
        /// </summary>
        /// <returns></returns>
        bool IsEditingPressLongPress() {
            return soundTypeSelected == JButton.Sound.SoundType.OnLongPress;
        }

        /// <summary>
        /// Whether the Cancel sound is selected for editing
        /// </summary>
        /// <returns></returns>
        bool IsEditingCancel() {
            return soundTypeSelected == JButton.Sound.SoundType.OnCancel;
        }

        /// <summary>
        /// Whether the Activate sound is selected for editing
        /// </summary>
        /// <returns></returns>
        bool IsEditingActivate() {
            return soundTypeSelected == JButton.Sound.SoundType.OnActivate;
        }

        /// <summary>
        /// Whether the Deactivate sound is selected for editing
        /// </summary>
        /// <returns></returns>
        bool IsEditingDeactivate() {
            return soundTypeSelected == JButton.Sound.SoundType.OnDeactivate;
        }

        /// <summary>
        /// Get the right SoundParameters for the selected JButton.Sound.SoundType
        /// </summary>
        /// <param name="soundType"></param>
        /// <returns></returns>
        public JButton.SoundParameters GetParametersInBaseSoundType(JButton.Sound.SoundType soundType) {
            switch (soundType) {
                case JButton.Sound.SoundType.OnPress:
                    return onPress;
                case JButton.Sound.SoundType.OnTap:
                    return onTap;
                case JButton.Sound.SoundType.OnLongPress:
                    return onLongPress;
                case JButton.Sound.SoundType.OnCancel:
                    return onCancel;
                case JButton.Sound.SoundType.OnDeactivate:
                    return onDeactivate;
                case JButton.Sound.SoundType.OnActivate:
                    return onActivate;
                default:
                    return null;
            }
        }

        public enum SoundType {
            OnPress,
            OnTap,
            OnLongPress,
            OnCancel,
            OnActivate,
            OnDeactivate
        }
    }

    /// <summary>
    /// Container for Sound parameters
    /// </summary>
    [Serializable]
    public class SoundParameters {
        [FormerlySerializedAs("suono")]
        public AudioClip sound;
        public float pitch = 1f;
        public float randomPitch = 0f;
        [Range(0, 2)]
        public float volume = 1.5f;
    }

    /// <summary>
    /// To specify custom animations
    /// </summary>
    public enum AnimationType {
        Press, // touch on the button
        Release, // touch presses the button correctly
        Cancel, // touch exits the button
        Activate, // button is activated
        Deactivate // button is deactivated
    }

    #endregion


//// UNITY METHODS ///////////////////////////////////////////////////////////////////////////////////////////////////////////// UNITY METHODS ////

    #region UNITY METHODS

    /// <summary>
    /// Links the parent ScrollRect
    /// </summary>
    private void Awake() {
        // Link references
        scrollRect = GetComponentInParent<ScrollRect>();
        // This is cached once, so reparenting under a different ScrollRect after Awake is not
        // picked up.
        isInsideScrollRect = scrollRect != null;
    }

	/// <summary>
	/// Applies the initial state instantly
	/// </summary>
	private void Start() {
		// The serialized flag picks the start look. It is applied instantly, with no sound.
		if(IsActive()) {
			Activate(instant : true);
		} else {
			Deactivate(instant : true);
		}
	}

	/// <summary>
	/// Adds a new element to animate (by the inspector)
	/// </summary>
	private void AddElement() {
		if(elements == null) {
			elements = new List<Element>();
		}

		GameObject element = new GameObject();
		Element elemento = new Element();
		element.name = "New element";
		// The index before insertion becomes the label, so names run 0, 1, 2….
		elemento.nome = elements.Count.ToString();
		elemento.gameObject = element;
		elemento.UpdateGraphicElement();
		elemento.SCALE = true;
		// The new object is parented under the button so it moves with it and is saved with it.
		element.transform.SetParent(transform);
		elements.Add(elemento);
	}

    /// <summary>
    /// Adds an element to animate at runtime
    /// </summary>
    /// <param name="elemento"></param>
    public void AddElementRuntime(Element elemento) {
        if (elements == null) {
            elements = new List<Element>();
        }
        elements.Add(elemento);
    }

    /// <summary>
    /// It is called every time the button is pressed
    /// </summary>
    /// <param name="pointer"></param>
    public void OnPointerDown(PointerEventData pointer) {
        DebugAdvancedLogic($"[{Time.frameCount} f] [OnPointerDown({pointer})] Forgetting about having tapped this button");
        OnPointerDown();
    }

    /// <summary>
    /// It is called every time the button is released
    /// </summary>
    public void OnPointerUp(PointerEventData pointer) {
        OnPointerUp();
    }

    /// <summary>
    /// Cancels the tap when the user drags the parent ScrollRect
    /// </summary>
    /// <param name="pointer"></param>
    private void ConsiderCancelDueToDrag(PointerEventData pointer) {
        // This only applies while a touch is down and not already exited or dragged. Without a
        // parent ScrollRect it never cancels.
        if (hasDragged || !hasPressed || hasExit || scrollRect == null || pointer == null) {
            return;
        }
        Vector2 positionDiff = pointer.delta;
        // sqrMagnitude is compared with 10, so in lenient mode a frame delta under about 3.16 px
        // (√10) does not cancel the tap.
        if (BeLenientInCancelingDueToScrollStart && positionDiff.sqrMagnitude < 10.0f) {
            return;
        }
        DebugAdvancedLogic($"[{Time.frameCount} f] Evaluating hasDragged={hasDragged} now... hasTapped={hasTapped}; ignoringThisTap={ignoringThisTap}");
        // ignoringThisTap keeps one touch from cancelling twice. The cancel sets hasCanceled, so
        // OnPointerUp skips tap and release.
        if (avoidTapsWhenScrolling && !hasTapped && !ignoringThisTap) {
            DebugAdvancedLogic($"[{Time.frameCount} f]   Giving up TAP button bc. user moved finger too much.");
            // The user doesn't want to tap the button but scroll the list
            hasDragged = true;
            ignoringThisTap = true;
            OnCancel();
        }
    }

	/// <summary>
	/// Initialization of drag
	/// </summary>
	public void OnBeginDrag(PointerEventData pointer) {
		// The button consumes the drag events, so it forwards them to the parent ScrollRect.
		// Without this, a list could not be scrolled by dragging from a button.
		if (isInsideScrollRect && scrollRect != null && scrollRect.isActiveAndEnabled) {
			scrollRect.OnBeginDrag(pointer);
		}
		OnBeginDrag();
	}

	/// <summary>
	/// It is called every time the button is being dragged
	/// </summary>
	public void OnDrag(PointerEventData pointer) {
		// Activate the drag of the parent ScrollRect
		if (isInsideScrollRect && scrollRect != null && scrollRect.isActiveAndEnabled) {
			scrollRect.OnDrag(pointer);
		}
		// The ScrollRect is fed before the cancel check, so scrolling continues even when the tap
		// is given up.
		ConsiderCancelDueToDrag(pointer);
		OnDrag();
	}

    /// <summary>
    /// Called when the drag is over
    /// </summary>
    public void OnEndDrag(PointerEventData pointer) {
		if (isInsideScrollRect && scrollRect != null && scrollRect.isActiveAndEnabled) {
			scrollRect.OnEndDrag(pointer);
		}
		OnEndDrag();
	}

	/// <summary>
	/// It is called every time the touch goes beyond the button
	/// </summary>
	public void OnPointerExit(PointerEventData pointer) {
        OnPointerExit();
    }

	public void OnPointerDown(Tocco tocco)	{ OnPointerDown(); }
	public void OnPointerUp(Tocco tocco)	{ OnPointerUp(); }
	public void OnBeginDrag(Tocco tocco)	{ OnBeginDrag(); }
	public void OnDrag(Tocco tocco)			{ OnDrag(); }
	public void OnEndDrag(Tocco tocco)		{ OnEndDrag(); }
	public void OnPointerExit(Tocco tocco)	{ OnPointerExit(); }

	/// <summary>
	/// The touch starts on the button
	/// </summary>
	public void OnPointerDown() {
		// Every per-touch flag is reset here, so state from the previous touch never leaks into
		// the next.
		hasTapped = false;
		hasExit = false;
		hasPressed = true;
		hasLongPressed = false;
		hasDragged = false;
		hasCanceled = false;
		ignoringThisTap = false;
		pressed = true;
		timerPressed = 0f;
		OnPress();
	}

	/// <summary>
	/// The touch is released
	/// </summary>
	public void OnPointerUp() {
		// This guards against an up event without a matching down, for example after OnDisable
		// cleared the touch.
		if(!hasPressed) {
			return;
		}
		pressed = false;
		hasPressed = false;
		// The state is cleared before this return, so exited or cancelled touches still end the
		// press and stop the Update polling.
		if(hasExit || hasCanceled) {
			return;
		}
		if(!hasLongPressed) {
			// Tap functions
			OnTap();
		}
		OnRelease();
	}

	/// <summary>
	/// The drag starts
	/// </summary>
	public void OnBeginDrag() {
		if (callback.onBeginDrag.HasEvents()) {
			callback.onBeginDrag.InvokeUnityEvent();
		}
	}

	/// <summary>
	/// The button is being dragged
	/// </summary>
	public void OnDrag() {
		if (callback.onDrag.HasEvents()) {
			callback.onDrag.InvokeUnityEvent();
		}
	}

	/// <summary>
	/// The drag is over
	/// </summary>
	public void OnEndDrag() {
		if(callback.onEndDrag.HasEvents()) {
			callback.onEndDrag.InvokeUnityEvent();
		}
	}

	/// <summary>
	/// The touch leaves the button
	/// </summary>
	public void OnPointerExit() {
		// The hasExit check makes this run only on the first exit of a press. Returning to the
		// button does not restore the tap.
		if(!hasPressed || hasExit) {
			return;
		}
		hasExit = true;
		OnCancel();
	}

	/// <summary>
	/// Monitor the touch of the button
	/// </summary>
	private void Update() {
		if(!pressed) {
			return;
		}
		// Time.deltaTime is used, so hold time follows Time.timeScale and stops while the game is
		// paused.
		timerPressed += Time.deltaTime;
		OnKeep();
		// Long press fires at most once per touch because hasLongPressed is set inside
		// OnLongPress. If no long-press listener is wired it never fires, so a slow release can
		// still tap.
		if(hasPressed && !hasLongPressed && !hasExit && !hasCanceled && HasLongPress() && timerPressed >= longPressThreshold) {
			OnLongPress();
		}
	}

	/// <summary>
	/// When it comes down
	/// </summary>
	private void OnPress() {
		// On an inactive or non-interactable button the press is still tracked by OnPointerDown,
		// but it gets no animation, sound or callback.
		if(IsActive() == false || !interactable) {
			return;
		}
		// Press animation
		DoAnimation(JButton.AnimationType.Press);
		// Onpress sound
		Play(Sound.SoundType.OnPress);
		// Delegation of function to the assigned methods
		if(callback.onPress.HasEvents()) {
			callback.onPress.InvokeUnityEvent();
		}
    }

    /// <summary>
    /// When it is pressed and you touch the button
    /// </summary>
    private void OnTap() {
        DebugAdvancedLogic($"[{Time.frameCount} f] OnTap");
        if (IsActive() == false || !interactable) {
            return;
        }
        DebugAdvancedLogic($"[{Time.frameCount} f]   hasDragged={hasDragged};  hasTapped={hasTapped};  timerPressed={timerPressed};  hasLongPressed={hasLongPressed}");
        // A tap needs no drag, no earlier tap, no long press, and, when a long press is wired, a
        // release before 75% of the threshold. Example: with longPressThreshold 1.0 s, a release
        // at 0.8 s fires neither tap nor long press.
        if (!hasDragged && !hasTapped && !hasLongPressed && (!HasLongPress() || timerPressed < longPressThreshold * .75f)) {
            // Tap animation
            DoAnimation(JButton.AnimationType.Release);

            // Ontap sound
            Play(Sound.SoundType.OnTap);
            // Delegation of function to the assigned methods
            if (callback.onTap.HasEvents()) {
                callback.onTap.InvokeUnityEvent();
            }
            hasTapped = true;
        }
    }

    /// <summary>
    /// When the button is pressed for at least longPressThreshold seconds
    /// </summary>
    private void OnLongPress() {
        if (IsActive() == false || !interactable) {
            return;
        }
        // Press animation
        DoAnimation(JButton.AnimationType.Release);
        // Onpress sound
        Play(Sound.SoundType.OnLongPress);
        // Delegation of function to the assigned methods
        if (callback.onLongPress.HasEvents()) {
            callback.onLongPress.InvokeUnityEvent();
        }
        hasLongPressed = true;
    }

    /// <summary>
    /// When the button has not yet been realeased
    /// </summary>
    private void OnKeep() {
		if(IsActive() == false || !interactable) {
			return;
		}
		// Delegation of function to the assigned methods
		if(callback.onKeep.HasEvents()) {
			callback.onKeep.InvokeUnityEvent();
		}
	}

	/// <summary>
	/// When you press the button and touch outside of it or just touch the button without giving the whole click
	/// </summary>
	private void OnCancel() {
		// hasCanceled is set before the active/interactable check, so a cancel on an inactive
		// button still stops a later tap and long press.
		hasCanceled = true;
		if(IsActive() == false || !interactable) {
			return;
		}
		// Activate disengage animation
		DoAnimation(JButton.AnimationType.Cancel);
		// Oncancel sound
		Play(Sound.SoundType.OnCancel);
		// Delegation of function to the assigned methods
		if(callback.onExit.HasEvents()) {
			callback.onExit.InvokeUnityEvent();
		}
	}

	/// <summary>
	/// When the touch is released on the button
	/// </summary>
	private void OnRelease() {
		if(IsActive() == false || !interactable) {
			return;
		}
		// Activate release animation
		DoAnimation(JButton.AnimationType.Release);
		// Delegation of function to the assigned methods
		if(callback.onRelease.HasEvents()) {
			callback.onRelease.InvokeUnityEvent();
		}
	}

	/// <summary>
	/// Play audio clip if needed
	/// </summary>
	/// <param name="soundType"></param>
	private void Play(Sound.SoundType soundType) {
		// Play sound if we have some to play
		var parametersInSound = sound?.GetParametersInBaseSoundType(soundType);
		if(SOUND && parametersInSound != null && parametersInSound.sound != null) {
			// Volume is limited to 0–2 in the inspector. The default 1.5 is passed on unchanged.
			ConsumatoreAudio.So.Play(parametersInSound.sound, parametersInSound.pitch, parametersInSound.randomPitch, parametersInSound.volume);
		}
	}

	/// <summary>
	/// These calls are removed at compile time unless one of these symbols is defined, so the
	/// arguments are not even evaluated in release builds.
	/// </summary>
	[Conditional("DEVELOPMENT_BUILD"), Conditional("BETA_BUILD"), Conditional("UNITY_EDITOR")]
	private void DebugPrint(string mess) {
		if(debug) {
			Debug.Log(transform.name + " -> " + mess);
		}
	}

	/// <summary>
	/// Logging specifically for the logic around dragging to scroll
	/// </summary>
	/// <param name="mess"></param>
	[Conditional("NEVER_DEFINED")]
	private void DebugAdvancedLogic(string mess) {
		if(debugAdvancedTapConsiderations) {
            DebugPrint("Advanced logic debug:  "  + mess);
		}
	}

	/// <summary>
	/// Reset the Button (by the inspector)
	/// </summary>
	private void Reset() {
		scrollRect = null;
	}

	/// <summary>
	/// Done.
	/// </summary>
	private void OnApplicationQuit() {
		isApplicationQuitting = true;
	}

	/// <summary>
	/// We're disabling, so the touch is forgotten and the resting look is restored instantly
	/// </summary>
	private void OnDisable() {
        // During shutdown, animating objects that are being destroyed is skipped. Otherwise the
        // touch is dropped and the resting look is snapped in place so a disabled button does not
        // stay pressed.
        if (!isApplicationQuitting) {
            pressed = false;
            hasPressed = false;
            DoAnimation(IsActive() ? JButton.AnimationType.Activate : JButton.AnimationType.Deactivate, true);
        }
	}
	#endregion


//// ANIMATION METHODS /////////////////////////////////////////////////////////////////////////////////////////////////// ANIMATION METHODS ////

	#region ANIMATION METHODS

	/// <summary>
	/// To use if you want to launch a personalized animation, based on the AnimationType
	/// </summary>
	/// <param name="animationType"></param>
	private void DoAnimation(JButton.AnimationType animationType, bool instant=false) {
		// Check if he has at least one element
		if(elements != null && elements.Count > 0) {
			// For each element of the collection
			foreach(var element in elements) {
				if(element == null || element.gameObject == null) {
					continue;
				}

				// SCALE animations
				Element.Scale scale = element.scale;
				AnimationParameters scalaEffettiva = scale?.GetParametersInBaseAnimationType(animationType);
				if(element.SCALE && scalaEffettiva != null) {
					// The element's rect-transform choice is copied onto the shared parameters
					// each run, so changing it later still takes effect.
					scalaEffettiva.useRectTransform = scale.useRectTransform;
					scalaEffettiva.Run(this, element.gameObject, instant);
				}

				// MOVEMENT animations
				Element.Movement movement = element.movement;
				AnimationParameters movimentoEffettivo = movement?.GetParametersInBaseAnimationType(animationType);
				if(element.MOVEMENT && movimentoEffettivo != null) {
					movimentoEffettivo.Run(this, element.gameObject, instant);
				}

				// ROTATION animations
				Element.Rotation rotation = element.rotation;
				AnimationParameters rotazioneEffettiva;
				rotazioneEffettiva = rotation?.GetParametersInBaseAnimationType(animationType);
				if(element.ROTATION && rotazioneEffettiva != null) {
					rotazioneEffettiva.Run(this, element.gameObject, instant);
				}

				// COLOR animations
				Element.Colore color = element.color;
				AnimationParameters coloreEffettivo = color?.GetParametersInBaseAnimationType(animationType);
				if(element.COLOR && coloreEffettivo != null) {
					// Colour goes to the cached Graphic when there is one, and otherwise to the
					// GameObject.
					if(element.graphic != null) {
						coloreEffettivo.Run(this, element.graphic, instant);
					} else {
						coloreEffettivo.Run(this, element.gameObject, instant);
					}
				}
			}
		}
	}

	/// <summary>
	/// Button Activation
	/// </summary>
	public void SetActive(bool active, bool instant=false) {
		if(active) {
			Activate(instant);
		} else {
			Deactivate(instant);
		}
	}

    /// <summary>
    /// Turns on the button
    /// </summary>
    /// <param name="instant"></param>
    public void Activate(bool instant = false) {
        active = true;
        DoAnimation(JButton.AnimationType.Activate, instant);
        // Instant changes, as in Start and OnDisable, are silent. Only animated changes play the
        // sound.
        if (!instant) {
            Play(Sound.SoundType.OnActivate);
        }
        if (inactiveButtonState != null) {
            inactiveButtonState.SetActive(false);
        }
        if (foregroundElements != null && initialForegroundColors != null) {
            // The loop is bounded by both lists, so a foreground list that grew after the first
            // deactivation only restores the graphics that have a saved colour.
            for (int i = 0; i < foregroundElements.Count && i < initialForegroundColors.Count; i++) {
                if (foregroundElements[i] != null) {
                    foregroundElements[i].color = initialForegroundColors[i];
                }
            }
        }
        if (callback.onActivate.HasEvents()) {
            callback.onActivate.InvokeUnityEvent();
        }
    }

    /// <summary>
    /// Activate the button
    /// </summary>
    public void Activate() {
        Activate(false);
    }

	/// <summary>
	/// Turns off the button
	/// </summary>
	public void Deactivate(bool instant=false) {
		active = false;
		DoAnimation(JButton.AnimationType.Deactivate, instant);
		if(!instant) {
			Play(Sound.SoundType.OnDeactivate);
		}
		if(inactiveButtonState != null) {
			inactiveButtonState.SetActive(true);
		}
		if(foregroundElements != null) {
			// Colours are captured once, on the first deactivation, and never refreshed. Colour
			// changes made later while active are lost on the next activate. A null graphic stores
			// white to keep the indices aligned.
			if(initialForegroundColors == null) {
				initialForegroundColors = new List<Color>();
				foreach(var graphic in foregroundElements) {
					initialForegroundColors.Add(graphic != null ? graphic.color : Color.white);
				}
			}
			foreach(var graphic in foregroundElements) {
				if(graphic != null) {
					graphic.color = foregroundColorWhenDeactivated;
				}
			}
		}
		if(callback.onDeactivate.HasEvents()) {
			callback.onDeactivate.InvokeUnityEvent();
		}
	}

	/// <summary>
	/// Deactivate the button
	/// </summary>
	public void Deactivate() {
		Deactivate(false);
	}

	/// <summary>
	/// Initialize the interaction
	/// </summary>
	public void ActivateInteraction() {
		interactable = true;
	}

	/// <summary>
	/// Deactivate interaction
	/// </summary>
	public void DeactivateInteraction() {
		interactable = false;
	}

	/// <summary>
	/// Called when the active flag changes in the inspector
	/// </summary>
	private void ActiveValueChangedInInspector() {
        // Changing the flag in the inspector re-captures initial values and previews the new
        // state, but only outside play mode.
        SaveInitialValues();
    }

	#endregion


//// CLONE COMPONENTS ///////////////////////////////////////////////////////////////////////////////////////////////////////// CLONE COMPONENTS ////

	#region CLONE COMPONENTS

	/// <summary>
	/// Used to save/clone the initial movement, rotation, scale and color of an element
	/// Usable even in the editor
	/// </summary>
	public void SaveInitialValues() {
		if(Application.isPlaying || elements == null) {
			return;
		}
		SetInitialValues();
	}

	/// <summary>
	/// Sets the initial scales, colors and positions of the elements (for animations)
	/// </summary>
	private void SetInitialValues() {
		// Edit-mode only: in play mode this returns at once, so initial values are captured from
		// the scene as authored and not from a half-played animation.
		if(Application.isPlaying) {// Only in editor
			return;
		} else if(elements == null) {
			return;
		}
		foreach(var element in elements) {
			if(element == null || element.gameObject == null) {
				continue;
			}
			// InitializeValues also snaps the element to the activate or deactivate look for the
			// current flag, so the inspector preview matches the Start state.
			element.InitializeValues(IsActive());
		}
	}

	#endregion
}
