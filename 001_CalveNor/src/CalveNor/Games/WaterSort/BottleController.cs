using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using CalveNor.SyviRex;

using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.Games.WaterSort {

/// <summary>
/// One bottle in the colour-sorting puzzle. It holds coloured, hidden and locked layers, pours into
/// another bottle with tilt and move animations, and plays selection, undo, completion and unlock
/// effects.
/// </summary>
public class BottleController : MonoBehaviour {
	[Header("References (need to be set)")]
	[Tooltip("Arranged starting with bottom, so last value is the top value")]
	[FormerlySerializedAs("bottleColorIndexes")]
	[SerializeField]
	private SpriteRenderer bottleSR;
	[SerializeField]
	public SpriteRenderer bottleMaskSR;
	[SerializeField]
	private Transform leftRotationPoint;
	[SerializeField]
	private Transform rightRotationPoint;
	[SerializeField]
	private JTransition lockIconDisappearEffect;
	[SerializeField]
	private JTransition fill1LockIconDisappearEffect;
	[SerializeField]
	private SpriteGroup2 lockedContent;
	[SerializeField]
	private JTransition unlockEffect;
	[SerializeField]
	private ParticleSystem solvedEffect;
	[SerializeField]
	private ParticleSystem undoEffectEmptied;
	[SerializeField]
	private ParticleSystem undoEffectFilled;
	[SerializeField]
	private ParticleSystem fillingEffectOnPour;
	[SerializeField]
	public List<HideElement> hideElements;

	[Header("Animation Curves + Settings")]
	public float timeToRotate;
	public float timeToRotateBack;
	public float timeToMove;
	public float timeToMoveBack;
	public float delayBeforeStartMoveBack;
	public float targetMoveSpeed;
	public float targetMoveBackSpeed;
	public float targetRotateSpeed;
	public float targetRotateBackSpeed;
	[SerializeField]
	private bool setColorForSolvedEffect;
	[SerializeField]
	private bool onlyPlayNonEmptyBottlesForSolvedEffect;
	[SerializeField]
	private GameObject lockedContentSegmentsParent;
	[SerializeField]
	private GameObject[] lockedContentSegments;
	[SerializeField]
	private GameObject[] lockedContentSegment_ItemsToShowWhenNothingUnlocked;
	[SerializeField]
	private JTransition lockedContentSegments_UnlockEffect;
	[SerializeField]
	private GameObject lockedContentSegments_Bottle;
	[SerializeField]
	private GameObject[] lockedContentSegments_IconFills;
	[SerializeField]
	private GameObject thingsThatMove;

	[Header("Internal State (don't set anything below here...)")]
	[Tooltip("Ordered with bottom color first.")]
	[SerializeField]
	public List<int> bottleColorIds;
	public int numUnlockedSegments;
	private int rotationIndex;
	[Range(0, 4)]
	private int numberOfColorsInBottle;
	[Range(0, 4)]
	private int numberOfColorsHidden;
	[NonSerialized]
	public int numberOfColorsInBottleFuture;
	[NonSerialized]
	public int numberOfColorsHiddenFuture;
	/// <summary>
	/// The serialized value saved under the old name topColorIndex still loads into this field
	/// after the rename.
	/// </summary>
	[FormerlySerializedAs("topColorIndex")]
	[ReadOnly]
	public int topColorId;
	public int numberOfTopColorLayers;
	private Transform chosenRotationPoint;
	private float directionMultiplier;
	public int id;
	private float lastAngleValue;
	private bool playedSoundThisPour;
	/// <summary>
	/// These DOTween handles are kept so a running select or undo tween can be checked or replaced
	/// later, not just started and forgotten.
	/// </summary>
	public Tween selectTween;
	public Tween undoTween;
	/// <summary>
	/// The receivingPour and pouring flags mark a bottle that is part of a pour in progress on
	/// either side.
	/// </summary>
	public bool receivingPour;
	public bool pouring;
	public bool stillUnhiding;
	private bool isAnimatingUnlockAlready;

	
	public int NumberOfColorsInBottle { get => default; set { } }
	public int NumberOfColorsHidden { get => default; set { } }
	public void SetFillAmount(float fillAmount) { }
	private float GetFillAmount() { return default(float); }
	private Color GetColorForPos(int index) { return default(Color); }
	private static Color[] AllColors => default;
	private static Color HiddenColor => default(Color);
	private Color TopColor => default(Color);
	public bool IsFullyLocked => default;
	public bool IsFullyOrPartiallyLocked => default;
	public bool IsOnlyPartiallyLocked => default;
	private float[] FillAmounts => default;
	private WaterSortController.SettingsForNumSegments SettingsForNumSegments => default;
	private float[] RotationValues => default;
	private AnimationCurve FillAmountCurve => default;
	private void Awake() { }
	public void Reset(bool isLockableBottle) { }
	public void CacheOrigPosition() { }
	private void SetShowingPartialUnlock(bool b) { }
	public void Init() { }
	public void UpdateFill() { }
	public void LerpFill(float time) { }
	public void AddColor(int colorId) { }
	public int NumEmptySlots => default;
	/// <summary>
	/// This returns a Move describing the pour into dstBottle.
	/// </summary>
	public Move DoPour(BottleController dstBottle) { return default(Move); }
	public bool CheckFutureStateAligned() { return default(bool); }
	private void UpdateColorsOnShader() { }
	private void SetAngle(float angleValue) { }
	/// <summary>
	/// The isPreRotation parameter defaults to false, so callers that omit it get a normal rotation
	/// step.
	/// </summary>
	private void ApplyAngle(float angleValue, bool applyToFillAmount, BottleController dstBottle, bool isPreRotation = false) { }
	/// <summary>
	/// The defaults are animate true and updateFuture false, so callers that omit them get an
	/// animated reveal that leaves the future counts unchanged.
	/// </summary>
	public void UnhideAsNeeded(bool animate = true, bool updateFuture = false) { }
	private IEnumerator RotateBottle(BottleController dstBottle, int numberOfColorsToTransfer, float time, bool isPreRotation) { return null; }
	public void DoLevelCompleteEffect() { }
	private IEnumerator RotateBottleBack(float startAngle, Action doWhenDone, BottleController dstBottle) { return null; }
	public void UpdateTopColorValues() { }
	public bool IsDoneRevealing => default;
	public bool CanPourIntoBottle(int colorIndex) { return default(bool); }
	private void CalculateRotationIndex(int numberOfEmptySpacesInSecondBottle) { }
	private void StartFillingEffectOnPour(Color c) { }
	private void FillUp(float fillAmountToAdd) { }
	private void RotateLeft() { }
	private void RotateRight() { }
	private void AdjustRotationPosForPartialUnlock(ref Vector3 pos) { }
	private void AdjustTargetPosForPartialUnlock(ref Vector3 pos) { }
	private void ChooseRotationPointAndDir(BottleController dstBottle) { }
	public bool CanSelectOrUnselect => default;
	public bool IsBusy => default;
	public bool StillUnhiding => default;
	public bool IsEmpty => default;
	public bool IsFullWithOneColor => default;
	public bool IsAllSameColor => default;
	public void Select() { }
	public void Unselect() { }
	private float GetAdjustedTime(float time, float targetSpeed, float dist) { return default(float); }
	private float GetAdjustedMoveTime(float time, float targetSpeed) { return default(float); }
	private float GetAdjustedRotationTime(float time, float targetSpeed, float targetAngle) { return default(float); }
	private Transform TransformToMove => default;
	private IEnumerator MoveBottleHelper(float time) { return null; }
	public bool IsSelecting => default;
	public bool IsUndoing => default;
	public Vector3 RightRotationPos => default;
	public Vector3 LeftRotationPos => default;
	private IEnumerator MoveBottle(BottleController dstBottle, int numberOfColorsToTransfer) { return null; }
	private IEnumerator MoveBottleBack(float delay, BottleController dstBottle) { return null; }
	public override string ToString() { return null; }
	private IEnumerator WaitThenUnlock() { return null; }
	public void UnlockOne() { }
	/// <summary>
	/// With the default argument of 0, the bottle is locked with no segments unlocked.
	/// </summary>
	public void SetLocked(int numUnlockedSegments = 0) { }
	public void SetUnlocked() { }
	public void UpdateLock(bool doUnlockAnimation) { }
	public void HideColors() { }
	/// <summary>
	/// The animate parameter defaults to true, so callers that omit it get an animated change.
	/// </summary>
	public void UpdateHiddenness(bool animate = true) { }
	public void PlayUndoEffectFilled(Color c) { }
	public void PlayUndoEffectEmptied(Color c) { }
	public void OnFurtherPartialUnlockIconTapped() { }
}

}
