/*
 * Declares a three-value LayoutPosition enum, a Turn component holding a CanvasGroup, and
 * CountryData, an asset-menu ScriptableObject pairing a localized name, a flag sprite and a
 * Language.
 */
using System;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.OfflineGames.Game
{
	// Namespace: CalveNor.OfflineGames.Game
	[Serializable]
	public enum LayoutPosition
	{
		// Fields
		Top = 0,
		/// <summary>
		/// Unity stores serialized enums by integer value, so keep these numbers fixed.
		/// </summary>
		Middle = 1,
		Bottom = 2,
	}

	// Namespace: CalveNor.OfflineGames.Game
	public class Turn : MonoBehaviour
	{
		// Fields
		public CanvasGroup canvasGroup; // 0x18
	}
}

namespace CalveNor.OfflineGames.Main
{
	// Namespace: CalveNor.OfflineGames.Main
	[CreateAssetMenu(fileName = "CountryData", menuName = "CalveNor/CountryData", order = 1)]
	public class CountryData : ScriptableObject
	{
		// Fields
		public StringaTradotta LocalizedName; // 0x18
		public Sprite Flag; // 0x20
		public Language language; // 0x28
	}
}
