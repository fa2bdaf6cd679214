using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.SyviRex
{
	// Namespace: CalveNor.SyviRex
	[Serializable]
	public class AudioClipWithVolume
	{
		// Fields
		public AudioClip audioClip; // 0x10
		/// <summary>
		/// Kept beside the clip so each sound's loudness can be tuned in the inspector without
		/// editing the asset.
		/// </summary>
		public float volume; // 0x18
	}

	// Namespace: CalveNor.SyviRex
	[Serializable]
	public class CameraColorAdjustment
	{
		// Fields
		public Camera component; // 0x10
		public Color lightModeColor; // 0x18
		/// <summary>
		/// Each adjustment holds a light and a dark colour so one target can follow the active
		/// theme.
		/// </summary>
		public Color darkModeColor; // 0x28
	}

	// Namespace: CalveNor.SyviRex
	public interface GeneratorI
	{
		// Methods

		void OnAudioFilterRead(float[] data, int channels);

		/// <summary>
		/// Implementers must keep IsStopped consistent with Stop, since callers can only learn the
		/// state through that property.
		/// </summary>
		void Stop();

		// Properties

		bool IsStopped { get; }
	}

	// Namespace: CalveNor.SyviRex
	[Serializable]
	public class GestureEvents
	{
		// Fields
		public GestureEvent onGestureBegin; // 0x10
		public GestureEvent onGestureKeep; // 0x18
		public GestureEvent onPinchBegin; // 0x20
		public GestureEvent onPinchChanged; // 0x28
		public GestureEvent onPanBegin; // 0x30
		public GestureEvent onPanChanged; // 0x38
		public GestureEvent onRotateBegin; // 0x40
		public GestureEvent onRotateChanged; // 0x48
		public GestureEvent onGestureEnd; // 0x50
		public GestureEvent onGestureCancel; // 0x58
	}

	// Namespace: CalveNor.SyviRex
	[Serializable]
	public class ImageColorAdjustment
	{
		// Fields
		public Image component; // 0x10
		public Color lightModeColor; // 0x18
		public Color darkModeColor; // 0x28
	}

	// Namespace: CalveNor.SyviRex
	[Serializable]
	public enum Language
	{
		// Fields
		English = 0,
		German = 1,
		French = 2,
		Italian = 3,
		Spanish = 4,
		/// <summary>
		/// Enum values are stored as integers in serialized assets, so reordering or renumbering
		/// members changes saved selections.
		/// </summary>
		Portuguese = 5,
		Arabic = 6,
		Hindi = 7,
		Pirate = 8,
	}

	// Namespace: CalveNor.SyviRex
	public enum PointDir
	{
		// Fields
		DownRight = 0,
		UpLeft = 1,
		UpRight = 2,
		DownLeft = 3,
	}

	// Namespace: CalveNor.SyviRex
	public enum RewardedAdReason
	{
		// Fields
		Hint = 0,
		Undo = 1,
		ExtraLife = 2,
		Unknown = 3,
		UnlockBonusCell = 4,
		RemoveObjects = 5,
	}

	// Namespace: CalveNor.SyviRex
	[Serializable]
	public class SpriteColorAdjustment
	{
		// Fields
		public SpriteRenderer component; // 0x10
		/// <summary>
		/// Carries both a single renderer and a list, so one entry can recolour many sprites with
		/// the same light and dark pair.
		/// </summary>
		public List<SpriteRenderer> sprites; // 0x18
		public Color lightModeColor; // 0x20
		public Color darkModeColor; // 0x30
	}

	// Namespace: CalveNor.SyviRex
	public enum SwipeType
	{
		// Fields
		Swipe = 0,
		Tap = 1,
		SwipeOrTap = 2,
	}

	// Namespace: CalveNor.SyviRex
	[Serializable]
	public class TextColorAdjustment
	{
		// Fields
		public List<TextMeshProUGUI> texts; // 0x10
		// A TMP or UI text.
		public Component component;
		public Color lightModeColor; // 0x18
		public Color darkModeColor; // 0x28
	}

	// Namespace: CalveNor.SyviRex
	public interface TimerI
	{
		// Properties

		long Ms { get; }

		// Methods

		long GetMsAndReset();

		/// <summary>
		/// Reset clears the count without reading it, while GetMsAndReset returns the elapsed value
		/// and clears it in one call.
		/// </summary>
		void Reset();
	}

	// Namespace: CalveNor.SyviRex
	[Serializable]
	public class TouchEvents
	{
		// Fields
		public TouchEvent onPress; // 0x10
		public TouchEvent onEnter; // 0x18
		public TouchEvent onKeep; // 0x20
		public TouchEvent onExit; // 0x28
		public TouchEvent onRelease; // 0x30
		public TouchEvent onBeginDrag; // 0x38
		public TouchEvent onDrag; // 0x40
		public TouchEvent onTap; // 0x48
		public TouchEvent onLongPress; // 0x50
		public TouchEvent onSwipe; // 0x58
		public TouchEvent onDoubleTap; // 0x60
		public TouchEvent onCancel; // 0x68
	}
}
