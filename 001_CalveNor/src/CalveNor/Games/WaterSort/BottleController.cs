/*
 * Holds one water-sort bottle's stack of colour ids and animates pours between bottles. Game state
 * changes first: DoPour moves the top run of one colour into another bottle's free slots, reveals
 * a hidden layer once it becomes the top and returns a Move record. A coroutine then slides this
 * bottle over the target, tilts it so its shader fill drains into the target in step with the
 * angle, tips it back and returns it home. Capacity, per-layer fill levels, tilt angles and the
 * drain curve come from the parent WaterSortController's settings. The pouring, receivingPour and
 * undoTween values together make IsBusy, which blocks selection while an animation runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using CalveNor.SyviRex;

using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.Games.WaterSort {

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
	[Tooltip("The liquid's layers, bottom first, shown by colour where no shader draws them")]
	[SerializeField]
	private SpriteRenderer[] layers;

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
	/// <summary>
	/// How many slots can take liquid, from 0 (fully locked) up to capacity, FillAmounts.Length -
	/// 1, which SetUnlocked gives.
	/// </summary>
	public int numUnlockedSegments;
	private int rotationIndex;
	/// <summary>
	/// Layers held; also the count of valid entries in bottleColorIds, which AddColor and DoPour
	/// keep in step.
	/// </summary>
	[Range(0, 4)]
	private int numberOfColorsInBottle;
	/// <summary>
	/// The bottom this many layers are hidden; UnhideAsNeeded lowers it to one below the layer
	/// count once it reaches that count.
	/// </summary>
	[Range(0, 4)]
	private int numberOfColorsHidden;
	/// <summary>
	/// Counts expected once pending animations settle; DoPour sets them to the current counts at
	/// once, and CheckFutureStateAligned reports whether both match.
	/// </summary>
	[NonSerialized]
	public int numberOfColorsInBottleFuture;
	[NonSerialized]
	public int numberOfColorsHiddenFuture;
	[FormerlySerializedAs("topColorIndex")]
	[ReadOnly]
	public int topColorId;
	/// <summary>
	/// Length of the run of topColorId at the top, counted over visible layers only; it is the most
	/// one pour can move.
	/// </summary>
	public int numberOfTopColorLayers;
	private Transform chosenRotationPoint;
	/// <summary>
	/// -1 when tilting towards a bottle on the right, 1 otherwise; it sets the sign of the tilt
	/// angle.
	/// </summary>
	private float directionMultiplier;
	public int id;
	/// <summary>
	/// Angle already applied, so SetAngle can rotate by the difference; it must be 0 when a pour
	/// starts because RotateBottle lerps from 0.
	/// </summary>
	private float lastAngleValue;
	private bool playedSoundThisPour;
	public Tween selectTween;
	public Tween undoTween;
	/// <summary>
	/// Set by DoPour; receivingPour clears once the pourer has tipped back, pouring once it is back
	/// home.
	/// </summary>
	public bool receivingPour;
	public bool pouring;
	public bool stillUnhiding;
	private bool isAnimatingUnlockAlready;
	/// <summary>
	/// One colour per colour id, so ids must lie in 0 to 8.
	/// </summary>
	private static readonly Color[] palette = { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.75f, 0.3f), new Color(0.95f, 0.85f, 0.2f), new Color(0.6f, 0.3f, 0.8f), new Color(1f, 0.55f, 0.1f), new Color(0.3f, 0.85f, 0.9f), new Color(0.95f, 0.5f, 0.7f), new Color(0.55f, 0.35f, 0.2f) };

	
	public int NumberOfColorsInBottle { get => numberOfColorsInBottle; set { numberOfColorsInBottle = value; } }
	public int NumberOfColorsHidden { get => numberOfColorsHidden; set { numberOfColorsHidden = value; } }
	/// <summary>
	/// How full the shader draws the liquid; FillAmounts holds the value for each whole layer
	/// count.
	/// </summary>
	public void SetFillAmount(float fillAmount)
	{
		bottleMaskSR.material.SetFloat("_FillAmount", fillAmount);
	}
	private float GetFillAmount()
	{
		return bottleMaskSR.material.GetFloat("_FillAmount");
	}
	/// <summary>
	/// Positions below the hidden count draw in the shared hidden colour whatever their id.
	/// </summary>
	private Color GetColorForPos(int index)
	{
		return index < numberOfColorsHidden ? HiddenColor : AllColors[bottleColorIds[index]];
	}
	public static Color[] AllColors => palette;
	private static Color HiddenColor => Tube.GetImagineColor();
	private Color TopColor => AllColors[topColorId];
	public bool IsFullyLocked => numUnlockedSegments == 0;
	/// <summary>
	/// Capacity is FillAmounts.Length - 1 layers, so any unlocked count below that is at least
	/// partly locked.
	/// </summary>
	public bool IsFullyOrPartiallyLocked => numUnlockedSegments < FillAmounts.Length - 1;
	public bool IsOnlyPartiallyLocked => IsFullyOrPartiallyLocked && !IsFullyLocked;
	private float[] FillAmounts => SettingsForNumSegments.fillAmounts;
	/// <summary>
	/// Looked up with GetComponentInParent on every access, so the bottle must sit below a
	/// WaterSortController.
	/// </summary>
	private WaterSortController.SettingsForNumSegments SettingsForNumSegments => GetComponentInParent<WaterSortController>().settingsForNumSegments;
	private float[] RotationValues => SettingsForNumSegments.rotationValues;
	private AnimationCurve FillAmountCurve => SettingsForNumSegments.fillAmountCurve;
	private void Awake()
	{
		bottleColorIds = new List<int>();
	}
	/// <summary>
	/// Empties the bottle and sets its lock state: a lockable bottle starts with no unlocked
	/// segments, any other with all of them.
	/// </summary>
	public void Reset(bool isLockableBottle)
	{
		bottleColorIds.Clear();
		numberOfColorsInBottle = 0;
		numberOfColorsHidden = 0;
		pouring = false;
		receivingPour = false;
		if (isLockableBottle)
			SetLocked();
		else
			SetUnlocked();
	}
	public void CacheOrigPosition() { }
	private void SetShowingPartialUnlock(bool b) { }
	/// <summary>
	/// Run after the layers and hidden count are filled in: syncs the future counts, works out the
	/// top run, sets the fill without tweening and places question marks or revealed colours
	/// without animation.
	/// </summary>
	public void Init()
	{
		numberOfColorsInBottleFuture = numberOfColorsInBottle;
		numberOfColorsHiddenFuture = numberOfColorsHidden;
		UpdateTopColorValues();
		SetFillAmount(FillAmounts[numberOfColorsInBottle]);
		UpdateHiddenness(false);
	}
	public void UpdateFill()
	{
		SetFillAmount(FillAmounts[numberOfColorsInBottle]);
		UpdateColorsOnShader();
	}
	/// <summary>
	/// Sets colours at once but tweens the fill to the level for the current layer count; while
	/// undoTween exists the bottle counts as undoing and busy.
	/// </summary>
	public void LerpFill(float time)
	{
		UpdateColorsOnShader();
		undoTween = DOTween.To(GetFillAmount, SetFillAmount, FillAmounts[numberOfColorsInBottle], time).OnComplete(() => undoTween = null);
	}
	/// <summary>
	/// Changes only the data; top values, fill and colours are refreshed by UpdateTopColorValues,
	/// Init or UpdateFill.
	/// </summary>
	public void AddColor(int colorId)
	{
		bottleColorIds.Add(colorId);
		numberOfColorsInBottle++;
	}
	/// <summary>
	/// Example: 4 unlocked slots and 3 layers leave 1; locked segments never count as empty.
	/// </summary>
	public int NumEmptySlots => numUnlockedSegments - numberOfColorsInBottle;
	public Move DoPour(BottleController dstBottle)
	{
		// The data moves at once; the animation that follows shows it.
		int amount = Mathf.Min(numberOfTopColorLayers, dstBottle.NumEmptySlots);
		Move move = new Move { from = id, to = dstBottle.id, amount = amount };
		// Uses the counts before the transfer. Example with capacity 4: three layers whose top two
		// match, into a bottle with 3 free slots, moves 2 and gives rotationIndex 4 - 3 + 2 = 3.
		CalculateRotationIndex(dstBottle.NumEmptySlots);
		int hidden = numberOfColorsHidden;
		// topColorId is not refreshed inside the loop; every moved layer belongs to the top run,
		// so it stays correct. Each pass removes the top entry, at index numberOfColorsInBottle
		// after the decrement.
		for (int i = 0; i < amount; i++)
		{
			dstBottle.AddColor(topColorId);
			bottleColorIds.RemoveAt(--numberOfColorsInBottle);
		}
		// Revealing before amountRevealed is taken lets the Move record how many hidden layers
		// this pour uncovered.
		UnhideAsNeeded(true, true);
		move.amountRevealed = hidden - numberOfColorsHidden;
		numberOfColorsInBottleFuture = numberOfColorsInBottle;
		dstBottle.numberOfColorsInBottleFuture = dstBottle.numberOfColorsInBottle;
		UpdateTopColorValues();
		dstBottle.UpdateTopColorValues();
		// Game state is final here; these flags keep both bottles busy until MoveBottle clears
		// them.
		pouring = true;
		dstBottle.receivingPour = true;
		StartCoroutine(MoveBottle(dstBottle, amount));
		return move;
	}
	public bool CheckFutureStateAligned()
	{
		return numberOfColorsInBottleFuture == numberOfColorsInBottle && numberOfColorsHiddenFuture == numberOfColorsHidden;
	}
	/// <summary>
	/// Writes each layer's colour into shader properties _C1, _C2 and so on and onto the matching
	/// layer sprite; slots above the layer count are cleared.
	/// </summary>
	private void UpdateColorsOnShader()
	{
		for (int i = 0; i < layers.Length; i++)
		{
			Color c = i < numberOfColorsInBottle ? GetColorForPos(i) : Color.clear;
			bottleMaskSR.material.SetColor("_C" + (i + 1), c);
			layers[i].color = c;
		}
	}
	/// <summary>
	/// Rotates about the chosen pivot by the change since the last call, so
	/// ChooseRotationPointAndDir must have run first.
	/// </summary>
	private void SetAngle(float angleValue)
	{
		TransformToMove.RotateAround(chosenRotationPoint.position, Vector3.forward, angleValue - lastAngleValue);
		lastAngleValue = angleValue;
	}
	private void ApplyAngle(float angleValue, bool applyToFillAmount, BottleController dstBottle, bool isPreRotation = false)
	{
		SetAngle(angleValue);
		if (!applyToFillAmount)
			return;
		// The liquid above the lip at this angle runs into dstBottle, down to what stays behind.
		float before = GetFillAmount();
		// The curve gives the fill that fits at this tilt; the level for the layers left after the
		// pour is a floor, and the outer min stops the level rising. Example: before 0.75, curve
		// 0.6, floor 0.5 gives 0.6, and 0.15 goes to dstBottle.
		float fill = Mathf.Min(before, Mathf.Max(FillAmounts[numberOfColorsInBottle], FillAmountCurve.Evaluate(Mathf.Abs(angleValue))));
		if (fill >= before)
			return;
		SetFillAmount(fill);
		if (!playedSoundThisPour)
		{
			playedSoundThisPour = true;
			// Started once per pour, on the first frame that liquid flows, tinted with the
			// destination's new top colour, which is the poured colour.
			StartFillingEffectOnPour(dstBottle.TopColor);
		}
		dstBottle.FillUp(before - fill);
	}
	public void UnhideAsNeeded(bool animate = true, bool updateFuture = false)
	{
		// A hidden layer shows once nothing visible is left above it.
		if (numberOfColorsHidden > 0 && numberOfColorsHidden >= numberOfColorsInBottle)
		{
			// Example: 3 hidden under 4 layers, one poured away leaves 3 layers, so hidden drops
			// to 2 and the new top shows; with no layers left it becomes 0.
			numberOfColorsHidden = Mathf.Max(0, numberOfColorsInBottle - 1);
			if (updateFuture)
				numberOfColorsHiddenFuture = numberOfColorsHidden;
			UpdateHiddenness(animate);
		}
	}
	/// <summary>
	/// Lerps the tilt from 0 to the signed angle for rotationIndex, then sets the exact target so a
	/// short or zero time still ends there; playedSoundThisPour is reset so the pour effect fires
	/// again.
	/// </summary>
	private IEnumerator RotateBottle(BottleController dstBottle, int numberOfColorsToTransfer, float time, bool isPreRotation)
	{
		float target = directionMultiplier * RotationValues[rotationIndex];
		playedSoundThisPour = false;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			ApplyAngle(Mathf.Lerp(0f, target, t / time), !isPreRotation, dstBottle, isPreRotation);
			yield return null;
		}
		ApplyAngle(target, !isPreRotation, dstBottle, isPreRotation);
	}
	/// <summary>
	/// Empty bottles can be skipped, and the tint uses TopColor only when a layer exists, since an
	/// empty bottle's topColorId is -1.
	/// </summary>
	public void DoLevelCompleteEffect()
	{
		if (onlyPlayNonEmptyBottlesForSolvedEffect && IsEmpty)
			return;
		if (setColorForSolvedEffect && !IsEmpty)
		{
			ParticleSystem.MainModule main = solvedEffect.main;
			main.startColor = TopColor;
		}
		solvedEffect.Play();
	}
	/// <summary>
	/// Tilts back to 0 about the same pivot, which also resets lastAngleValue for the next pour,
	/// then runs doWhenDone.
	/// </summary>
	private IEnumerator RotateBottleBack(float startAngle, Action doWhenDone, BottleController dstBottle)
	{
		float time = GetAdjustedRotationTime(timeToRotateBack, targetRotateBackSpeed, startAngle);
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			SetAngle(Mathf.Lerp(startAngle, 0f, t / time));
			yield return null;
		}
		SetAngle(0f);
		doWhenDone?.Invoke();
	}
	/// <summary>
	/// Example: ids 1,2,2,2 bottom first with 1 hidden gives top 2 and 3 top layers; with 2 hidden,
	/// 2 layers, since hidden layers never join the run. Empty gives -1 and 0.
	/// </summary>
	public void UpdateTopColorValues()
	{
		topColorId = numberOfColorsInBottle > 0 ? bottleColorIds[numberOfColorsInBottle - 1] : -1;
		numberOfTopColorLayers = 0;
		for (int i = numberOfColorsInBottle - 1; i >= numberOfColorsHidden && bottleColorIds[i] == topColorId; i--)
			numberOfTopColorLayers++;
	}
	public bool IsDoneRevealing => !stillUnhiding;
	/// <summary>
	/// Needs a free unlocked slot and either an empty bottle or a matching top colour.
	/// </summary>
	public bool CanPourIntoBottle(int colorIndex)
	{
		return NumEmptySlots > 0 && (IsEmpty || topColorId == colorIndex);
	}
	/// <summary>
	/// It equals capacity minus the layers that stay in this bottle. Example: capacity 4, full,
	/// pouring 1 gives 1; pouring all 4 gives 4.
	/// </summary>
	private void CalculateRotationIndex(int numberOfEmptySpacesInSecondBottle)
	{
		// The more is poured, the further the bottle tilts.
		rotationIndex = FillAmounts.Length - 1 - numberOfColorsInBottle + Mathf.Min(numberOfEmptySpacesInSecondBottle, numberOfTopColorLayers);
	}
	private void StartFillingEffectOnPour(Color c)
	{
		ParticleSystem.MainModule main = fillingEffectOnPour.main;
		main.startColor = c;
		fillingEffectOnPour.Play();
	}
	/// <summary>
	/// Adds the drained amount frame by frame; UpdateFill later sets the exact level.
	/// </summary>
	private void FillUp(float fillAmountToAdd)
	{
		SetFillAmount(GetFillAmount() + fillAmountToAdd);
	}
	private void RotateLeft() { }
	private void RotateRight() { }
	private void AdjustRotationPosForPartialUnlock(ref Vector3 pos) { }
	private void AdjustTargetPosForPartialUnlock(ref Vector3 pos) { }
	private void ChooseRotationPointAndDir(BottleController dstBottle)
	{
		// Towards a bottle on the right it tips clockwise over its right edge.
		bool right = dstBottle.transform.position.x > transform.position.x;
		chosenRotationPoint = right ? rightRotationPoint : leftRotationPoint;
		directionMultiplier = right ? -1f : 1f;
	}
	public bool CanSelectOrUnselect => !IsBusy;
	/// <summary>
	/// True while pouring, receiving a pour or tweening an undo; selection is refused then.
	/// </summary>
	public bool IsBusy => pouring || receivingPour || IsUndoing;
	public bool StillUnhiding => stillUnhiding;
	public bool IsEmpty => numberOfColorsInBottle == 0;
	/// <summary>
	/// Full to capacity, nothing hidden and one colour; IsAllSameColor alone is true for an empty
	/// list, so the count test matters.
	/// </summary>
	public bool IsFullWithOneColor => numberOfColorsInBottle == FillAmounts.Length - 1 && numberOfColorsHidden == 0 && IsAllSameColor;
	public bool IsAllSameColor => bottleColorIds.TrueForAll(c => c == bottleColorIds[0]);
	public void Select()
	{
		// It rises by half its width.
		selectTween = TransformToMove.DOLocalMoveY((rightRotationPoint.localPosition.x - leftRotationPoint.localPosition.x) / 2f, timeToMove / 2f).OnComplete(() => selectTween = null);
	}
	public void Unselect()
	{
		selectTween = TransformToMove.DOLocalMoveY(0f, timeToMove / 2f).OnComplete(() => selectTween = null);
	}
	/// <summary>
	/// Example: time 0.5, speed 10 and distance 2 give 0.2; a distance of 20 keeps 0.5, and a speed
	/// of 0 or below keeps the time.
	/// </summary>
	private float GetAdjustedTime(float time, float targetSpeed, float dist)
	{
		// No slower than the target speed.
		return targetSpeed > 0f ? Mathf.Min(time, dist / targetSpeed) : time;
	}
	/// <summary>
	/// Distance is from the moving part to this bottle's root position.
	/// </summary>
	private float GetAdjustedMoveTime(float time, float targetSpeed)
	{
		return GetAdjustedTime(time, targetSpeed, Vector3.Distance(TransformToMove.position, transform.position));
	}
	private float GetAdjustedRotationTime(float time, float targetSpeed, float targetAngle)
	{
		return GetAdjustedTime(time, targetSpeed, Mathf.Abs(targetAngle));
	}
	private Transform TransformToMove => thingsThatMove.transform;
	private IEnumerator MoveBottleHelper(float time) { return null; }
	public bool IsSelecting => selectTween != null;
	public bool IsUndoing => undoTween != null;
	public Vector3 RightRotationPos => rightRotationPoint.position;
	public Vector3 LeftRotationPos => leftRotationPoint.position;
	private IEnumerator MoveBottle(BottleController dstBottle, int numberOfColorsToTransfer)
	{
		// Its tipping edge goes above the far edge of dstBottle's mouth; it pours, tips back and returns.
		ChooseRotationPointAndDir(dstBottle);
		Vector3 edge = directionMultiplier < 0f ? dstBottle.LeftRotationPos : dstBottle.RightRotationPos;
		// Shifts the moving part so the chosen pivot lands on the destination's rotation point,
		// its left one when pouring to the right and its right one otherwise, then lifts it by
		// this bottle's width between its rotation points.
		Vector3 target = TransformToMove.position + edge - chosenRotationPoint.position + Vector3.up * (RightRotationPos.x - LeftRotationPos.x);
		float time = GetAdjustedTime(timeToMove, targetMoveSpeed, Vector3.Distance(TransformToMove.position, target));
		yield return TransformToMove.DOMove(target, time).WaitForCompletion();
		yield return RotateBottle(dstBottle, numberOfColorsToTransfer, GetAdjustedRotationTime(timeToRotate, targetRotateSpeed, RotationValues[rotationIndex]), false);
		// Snaps this bottle to its exact new fill and colours; the destination is snapped in the
		// callback once tipped back, which also frees it.
		UpdateFill();
		yield return RotateBottleBack(lastAngleValue, () => { dstBottle.receivingPour = false; dstBottle.UpdateFill(); }, dstBottle);
		yield return MoveBottleBack(delayBeforeStartMoveBack, dstBottle);
	}
	/// <summary>
	/// pouring stays true through the delay and the return, so the source stays busy until it is
	/// home.
	/// </summary>
	private IEnumerator MoveBottleBack(float delay, BottleController dstBottle)
	{
		yield return new WaitForSeconds(delay);
		yield return TransformToMove.DOLocalMove(Vector3.zero, GetAdjustedMoveTime(timeToMoveBack, targetMoveBackSpeed)).WaitForCompletion();
		pouring = false;
	}
	public override string ToString()
	{
		// Example: "Bottle 3: 0 0 1 2", ids bottom first.
		return "Bottle " + id + ": " + string.Join(" ", bottleColorIds);
	}
	private IEnumerator WaitThenUnlock() { return null; }
	public void UnlockOne() { }
	/// <summary>
	/// 0 unlocked segments by default; UpdateLock then shows the matching lock segments.
	/// </summary>
	public void SetLocked(int numUnlockedSegments = 0)
	{
		this.numUnlockedSegments = numUnlockedSegments;
		UpdateLock(false);
	}
	public void SetUnlocked()
	{
		numUnlockedSegments = FillAmounts.Length - 1;
		UpdateLock(false);
	}
	/// <summary>
	/// Shows the lock group when any segment is locked, and each segment at or above the unlocked
	/// count. Example: 4 segments with 1 unlocked shows segments 1 to 3.
	/// </summary>
	public void UpdateLock(bool doUnlockAnimation)
	{
		lockedContentSegmentsParent.SetActive(IsFullyOrPartiallyLocked);
		for (int i = 0; i < lockedContentSegments.Length; i++)
			lockedContentSegments[i].SetActive(i >= numUnlockedSegments);
	}
	public void HideColors() { }
	/// <summary>
	/// Marks hidden positions with a question mark and reveals filled visible positions still
	/// marked hidden; elements above the layer count are left as they are, and an element changes
	/// only where its state differs.
	/// </summary>
	public void UpdateHiddenness(bool animate = true)
	{
		for (int i = 0; i < hideElements.Count; i++)
		{
			if (i < numberOfColorsHidden && !hideElements[i].IsHidden)
				hideElements[i].ShowQuestionMark();
			else if (i >= numberOfColorsHidden && i < numberOfColorsInBottle && hideElements[i].IsHidden)
				hideElements[i].DoReveal(GetColorForPos(i), animate);
		}
		UpdateColorsOnShader();
	}
	public void PlayUndoEffectFilled(Color c)
	{
		ParticleSystem.MainModule main = undoEffectFilled.main;
		main.startColor = c;
		undoEffectFilled.Play();
	}
	public void PlayUndoEffectEmptied(Color c)
	{
		ParticleSystem.MainModule main = undoEffectEmptied.main;
		main.startColor = c;
		undoEffectEmptied.Play();
	}
	public void OnFurtherPartialUnlockIconTapped() { }
}

}
