/*
 * Builds the Main scene's settings objects in code. Manager adds the SettingsManager under the
 * scene root. Build makes the main settings popup with its sliders, toggles and buttons, has the
 * opener button open it through PopupManager, and calls MiniGame for the per-game popup. Content,
 * CardLook, Slider and Toggle are shared helpers, and what they make is stored on the popup by
 * field name.
 */
using System.Collections.Generic;
using CalveNor.OfflineGames.Main;
using CalveNor.OfflineGames.Popups;
using CalveNor.Shared.Views;
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Main scene's settings: the SettingsManager, the settings popup the menu's Settings button opens and the
	/// popup of a game's own settings (the difficulty popups' Settings button).
	/// </summary>
	static class Settings
	{
		/// <summary>The settings' keeper, awake before the popups that read it.</summary>
		internal static void Manager(Transform root)
		{
			SettingsManager manager = new GameObject("Settings").AddComponent<SettingsManager>();
			// Passing false keeps the new object's local position, rotation and scale rather than
			// adjusting them to hold its world pose.
			manager.transform.SetParent(root, false);
			// The manager gets a fresh URP asset created in code.
			Make.Set(manager, "_renderPipelineAsset", ScriptableObject.CreateInstance<UniversalRenderPipelineAsset>());
		}

		internal static void Build(Transform popups, Button opener)
		{
			SettingsPopupView popup = Make.Popup<SettingsPopupView>("Settings", popups);
			Transform window = Make.Window(popup);
			Make.Set(popup, "_volumeSlider", Slider("Volume", window, popup, nameof(SettingsPopupView.OnVolumeUpdate)));
			Make.Set(popup, "_renderSlider", Slider("Resolution", window, popup, nameof(SettingsPopupView.OnResolutionUpdated)));
			Make.Set(popup, "_fpsSlider", Slider("FrameRate", window, popup, nameof(SettingsPopupView.OnMaximumFPSUpdated)));
			Make.Set(popup, "musicToggle", Toggle("Music", window, popup, nameof(SettingsPopupView.OnMusicToggled)));
			Make.Set(popup, "hapticsToggle", Toggle("Haptics", window, popup, nameof(SettingsPopupView.OnHapticsToggled)));
			// Dark mode's toggle gets no listener, because Toggle skips it when the target is
			// null; targetedAdsToggle below is built the same way.
			Make.Set(popup, "darkModeToggle", Toggle("DarkMode", window, null, null));
			Make.Set(popup, "restorePurchasesButton", Make.Button("RestorePurchases", window, popup, nameof(SettingsPopupView.RestorePurchases)).gameObject);
			GameObject targetedAds = Make.Ui("TargetedAds", window);
			Make.Set(popup, "targetedAdsWrapper", targetedAds);
			Make.Set(popup, "targetedAdsToggle", Toggle("Toggle", targetedAds.transform, null, null));
			GameObject ump = Make.Ui("Ump", window);
			Make.Set(popup, "umpButtonWrapper", ump);
			// The privacy button is not stored on the popup; only its Ump wrapper is.
			Make.Button("PrivacyOptions", ump.transform, popup, nameof(SettingsPopupView.ChangePrivacyOptions));
			Make.Set(popup, "resetConsentButton", Make.Button("ResetConsent", window, popup, nameof(SettingsPopupView.ResetConsent)).gameObject);
			// The popup's background, light or dark.
			DarkModeToggler toggler = window.gameObject.AddComponent<DarkModeToggler>();
			Make.Set(toggler, "lightObjects", new List<GameObject> { Make.Ui("Light", window) });
			Make.Set(toggler, "darkObjects", new List<GameObject> { Make.Ui("Dark", window) });
			Make.Set(popup, "darkModeTogglers", new List<DarkModeToggler> { toggler });
			// Close sits at (450, 850) in the window, the same spot as in the game settings popup.
			Make.Button("Close", window, popup, nameof(PopupView.ClosePressed)).transform.localPosition = new Vector3(450f, 850f);
			// PopupManager.instance is read now, while the scene is built. The popup is stored as
			// the argument passed to OpenPopup on each click.
			opener.onClick.AddPersistentListener(PopupManager.instance, nameof(PopupManager.OpenPopup), popup);

			MiniGame(popups);
		}

		/// <summary>A game's settings: a section per game that has some, its title and pictures, Close.</summary>
		static void MiniGame(Transform popups)
		{
			SettingsMiniGamePopupView popup = Make.Popup<SettingsMiniGamePopupView>("SettingsMiniGame", popups);
			Transform window = Make.Window(popup);
			// The layout group stacks the window's children in creation order: title, description,
			// the three images, then each game's section.
			window.gameObject.AddComponent<VerticalLayoutGroup>();
			Make.Set(popup, "gameTitle", Make.Text("Title", window, ""));
			Make.Set(popup, "gameDescription", Make.Text("Description", window, ""));
			foreach (string image in new[] { "gameIcon", "gameGraphicMask", "gameGraphicIcon" })
				Make.Set(popup, image, Make.Ui(image, window).AddComponent<Image>());
			// Each section is 1000 by 300 with its own vertical layout, and is stored on the popup
			// under the given field, such as cardLookContent.
			Transform cardLook = Content(popup, "cardLookContent", "CardLook", window);
			CardLook(popup, cardLook, "cardLookOption", nameof(SettingsMiniGamePopupView.OnCardLookOption1Selected), nameof(SettingsMiniGamePopupView.OnCardLookOption2Selected));
			Make.Set(popup, "checkersToggle", Toggle("TakesForced", Content(popup, "checkersContent", "Checkers", window), popup, nameof(SettingsMiniGamePopupView.OnCheckersToggled)));
			Make.Set(popup, "dotsBoxesToggle", Toggle("Autocomplete", Content(popup, "dotsBoxesContent", "DotsBoxes", window), popup, nameof(SettingsMiniGamePopupView.OnDotsBoxesToggled)));
			Transform freecell = Content(popup, "freecellContent", "Freecell", window);
			Make.Set(popup, "freecellAutoMoveToggle", Toggle("AutoMove", freecell, popup, nameof(SettingsMiniGamePopupView.OnFreecellAutoMoveToggled)));
			CardLook(popup, freecell, "freecellCardLookOption", nameof(SettingsMiniGamePopupView.OnFreecellCardLookOption1Selected), nameof(SettingsMiniGamePopupView.OnFreecellCardLookOption2Selected));
			Make.Set(popup, "ludoToggle", Toggle("FourToWin", Content(popup, "ludoContent", "Ludo", window), popup, nameof(SettingsMiniGamePopupView.OnLudoToggled)));
			Make.Button("Close", window, popup, nameof(PopupView.ClosePressed)).transform.localPosition = new Vector3(450f, 850f);
		}

		static Transform Content(Component popup, string field, string name, Transform window)
		{
			GameObject content = Make.Ui(name, window, 1000f, 300f, typeof(VerticalLayoutGroup));
			Make.Set(popup, field, content);
			return content.transform;
		}

		/// <summary>The two card looks, classic and modern, each a button with its mark when chosen.</summary>
		static void CardLook(Component popup, Transform parent, string field, string classic, string modern)
		{
			// Marker field names are built from field: cardLookOption gives
			// cardLookOption1Selected for Classic and cardLookOption2Selected for Modern. Each
			// marker is a child of its button.
			Make.Set(popup, field + "1Selected", Make.Ui("Selected", Make.Button("Classic", parent, popup, classic).transform));
			Make.Set(popup, field + "2Selected", Make.Ui("Selected", Make.Button("Modern", parent, popup, modern).transform));
		}

		static Slider Slider(string name, Transform parent, Object target, string method)
		{
			Slider slider = Make.Ui(name, parent, 600f, 100f).AddComponent<Slider>();
			// onValueChanged passes the slider's new value to the named method on every change.
			slider.onValueChanged.AddPersistentListener(target, method);
			return slider;
		}

		/// <summary>A switch: its on and off looks, a check icon, its colours (on first); a tap flips it.</summary>
		static ToggleButton Toggle(string name, Transform parent, Object target, string method)
		{
			// GetComponent<Image> below finds the Image that Make.Ui was asked to add here, which
			// becomes onBackgroundImage.
			ToggleButton toggle = Make.Ui(name, parent, 200f, 100f, typeof(Image)).AddComponent<ToggleButton>();
			// The button calls Pressed on the toggle itself, so the target is reached only through
			// ActionOnToggle.
			toggle.gameObject.AddComponent<Button>().onClick.AddPersistentListener(toggle, nameof(ToggleButton.Pressed));
			Make.Set(toggle, "onChild", Make.Ui("On", toggle.transform).transform);
			Make.Set(toggle, "offChild", Make.Ui("Off", toggle.transform).transform);
			Make.Set(toggle, "onBackgroundImage", toggle.GetComponent<Image>());
			Image check = Make.Ui("Check", toggle.transform, 60f, 60f).AddComponent<Image>();
			Make.Set(toggle, "onCheckIconChild", check.transform);
			Make.Set(toggle, "onCheckIconImage", check);
			// Index 0 holds the on colours and index 1 the off ones: green background and white
			// check when on, gray for both when off.
			Make.Set(toggle, "backgroundColors", new[] { Color.green, Color.gray });
			Make.Set(toggle, "checkIconColors", new[] { Color.white, Color.gray });
			if (target != null)
				toggle.ActionOnToggle.AddPersistentListener(target, method);
			return toggle;
		}
	}
}
