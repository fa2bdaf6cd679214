/*
 * Settings popup for a single mini game. Open stores a close callback and fills the popup from a
 * GameInfo, showing only the settings section that matches the game's id, with values loaded from
 * MinigameSettings. The look buttons and toggle handlers write each choice straight back to
 * MinigameSettings and update the selection markers. After the section is chosen, every section's
 * layout group is recalculated at once, along with the layout above the shown section. When the
 * popup finishes closing, the stored callback runs.
 */
using System;
using I2.Loc;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Game;
using CalveNor.OfflineGames.Main;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CalveNor.OfflineGames.Popups {
	class SettingsMiniGamePopupView : DarkModeSupportingPopupView {
		[SerializeField, Header("Game Info References")]
		TextMeshProUGUI gameTitle;
		[SerializeField] TextMeshProUGUI gameDescription;
		[SerializeField] Image gameIcon;
		[SerializeField] Image gameGraphicMask;
		[SerializeField] Image gameGraphicIcon;
		[SerializeField] GameObject cardLookContent;
		[SerializeField] GameObject checkersContent;
		[SerializeField] GameObject dotsBoxesContent;
		[SerializeField] GameObject freecellContent;
		[SerializeField] GameObject ludoContent;
		/// <summary>
		/// The section shown for the current game; UpdateGameInfo resets it to null and then picks
		/// one from the game id.
		/// </summary>
		GameObject currentContent;
		[SerializeField]
		private GameObject cardLookOption1Selected;
		[SerializeField]
		private GameObject cardLookOption2Selected;
		[SerializeField]
		private ToggleButton checkersToggle;
		[SerializeField]
		private ToggleButton dotsBoxesToggle;
		[SerializeField]
		private ToggleButton freecellAutoMoveToggle;
		[SerializeField]
		private ToggleButton ludoToggle;
		[SerializeField]
		private GameObject freecellCardLookOption1Selected;
		[SerializeField]
		private GameObject freecellCardLookOption2Selected;
		GameInfo gameInfo;
		
		/// <summary>
		/// Static, so it belongs to the class and not to a popup instance. Each Open replaces it,
		/// and every CloseFinished invokes it until the next Open sets another.
		/// </summary>
		private static Action _onCloseCallback;
		
		/// <summary>
		/// The base close work runs first, then the callback stored by the latest Open; a null
		/// callback is skipped.
		/// </summary>
		internal override void CloseFinished() {
			base.CloseFinished();
			_onCloseCallback?.Invoke();
		}

		public static void Open(GameInfo gameInfo, Action onCloseCallback) {
			Shared.Views.PopupManager.instance.OpenPopup<SettingsMiniGamePopupView>(popupView => {
				popupView.UpdateGameInfo(gameInfo);
			});
			
			// Stored after OpenPopup returns, so it is in place for the CloseFinished of this
			// opening.
			_onCloseCallback = onCloseCallback;
		}
		
		private void UpdateGameInfo(GameInfo gameInfo) {
			this.gameInfo = gameInfo;
			gameTitle.text = gameInfo.title.GetValutaAppropriata();
			gameDescription.text = gameInfo.description.GetValutaAppropriata();
			gameIcon.sprite = gameInfo.gameIcon;
			gameGraphicMask.sprite = gameInfo.graphicMaskSingle;
			// Random.Range with int bounds excludes the maximum, so an array of length 3 gives
			// index 0, 1 or 2, and each icon can be picked.
			gameGraphicIcon.sprite = gameInfo.graphicIconsSingle[UnityEngine.Random.Range(0, gameInfo.graphicIconsSingle.Length)];
			
			// All five sections are hidden first, so afterwards only the section chosen below is
			// visible.
			cardLookContent.SetActive(false);
			dotsBoxesContent.SetActive(false);
			freecellContent.SetActive(false);
			checkersContent.SetActive(false);
			ludoContent.SetActive(false);
			currentContent = null;
			// Ids are matched exactly and are case-sensitive; the checkers section uses the id
			// "dama". Any other id leaves currentContent null, and the parent layout lines at the
			// end need it to be set.
			switch(gameInfo.id) {
				case "solitaire":
					currentContent = cardLookContent;
					cardLookContent.SetActive(true);
					// The two markers are exclusive. Option 1 shows when SolitaireUseModernLook is
					// false, and option 2 shows when it is true.
					cardLookOption1Selected.SetActive(!MinigameSettings.Instance.SolitaireUseModernLook);
					cardLookOption2Selected.SetActive(MinigameSettings.Instance.SolitaireUseModernLook);
					break;
				case "dotsBoxes":
					currentContent = dotsBoxesContent;
					dotsBoxesContent.SetActive(true);
					dotsBoxesToggle.SetStatus(MinigameSettings.Instance.DotsBoxesAutocomplete, false, false);
					break;
				case "freecell":
					currentContent = freecellContent;
					freecellContent.SetActive(true);
					freecellAutoMoveToggle.SetStatus(MinigameSettings.Instance.FreecellAutoMove, false, false);
					freecellCardLookOption1Selected.SetActive(!MinigameSettings.Instance.FreecellUseModernLook);
					freecellCardLookOption2Selected.SetActive(MinigameSettings.Instance.FreecellUseModernLook);
					break;
				case "dama":
					currentContent = checkersContent;
					checkersContent.SetActive(true);
					checkersToggle.SetStatus(MinigameSettings.Instance.CheckersTakesForced, false, false);
					break;
				case "ludo":
					currentContent = ludoContent;
					ludoContent.SetActive(true);
					ludoToggle.SetStatus(MinigameSettings.Instance.LudoFourToWin, false, false);
					break;
			}

			// For each section, input sizes are calculated before the layout is set, so the Set
			// calls use the sizes just computed instead of waiting for Unity's next layout pass.
			cardLookContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
			cardLookContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
			cardLookContent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
			cardLookContent.GetComponent<VerticalLayoutGroup>().SetLayoutHorizontal();
			checkersContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
			checkersContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
			checkersContent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
			checkersContent.GetComponent<VerticalLayoutGroup>().SetLayoutHorizontal();
			dotsBoxesContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
			dotsBoxesContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
			dotsBoxesContent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
			dotsBoxesContent.GetComponent<VerticalLayoutGroup>().SetLayoutHorizontal();
			freecellContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
			freecellContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
			freecellContent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
			freecellContent.GetComponent<VerticalLayoutGroup>().SetLayoutHorizontal();
			ludoContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
			ludoContent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
			ludoContent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
			ludoContent.GetComponent<VerticalLayoutGroup>().SetLayoutHorizontal();
			
			// GetComponentInParent also checks the object itself. If the section has its own
			// VerticalLayoutGroup, that group is the one rebuilt here, not the container's.
			currentContent.GetComponent<RectTransform>().GetComponentInParent<VerticalLayoutGroup>()
				.CalculateLayoutInputVertical();
			currentContent.GetComponent<RectTransform>().GetComponentInParent<VerticalLayoutGroup>()
				.CalculateLayoutInputHorizontal();
			currentContent.GetComponent<RectTransform>().GetComponentInParent<VerticalLayoutGroup>()
				.SetLayoutVertical();
			currentContent.GetComponent<RectTransform>().GetComponentInParent<VerticalLayoutGroup>()
				.SetLayoutHorizontal();
		}

		/// <summary>
		/// Each look handler saves the setting first and then sets both markers, so exactly one of
		/// the pair is shown.
		/// </summary>
		public void OnCardLookOption1Selected() {
			MinigameSettings.Instance.SolitaireUseModernLook = false;
			cardLookOption1Selected.SetActive(true);
			cardLookOption2Selected.SetActive(false);
		}
		
		public void OnCardLookOption2Selected() {
			MinigameSettings.Instance.SolitaireUseModernLook = true;
			cardLookOption1Selected.SetActive(false);
			cardLookOption2Selected.SetActive(true);
		}

		public void OnFreecellCardLookOption1Selected() {
			MinigameSettings.Instance.FreecellUseModernLook = false;
			freecellCardLookOption1Selected.SetActive(true);
			freecellCardLookOption2Selected.SetActive(false);
		}
		
		public void OnFreecellCardLookOption2Selected() {
			MinigameSettings.Instance.FreecellUseModernLook = true;
			freecellCardLookOption1Selected.SetActive(false);
			freecellCardLookOption2Selected.SetActive(true);
		}

		/// <summary>
		/// Each switch's change is saved where its game reads it.
		/// </summary>
		public void OnCheckersToggled(bool takesForced) {
			MinigameSettings.Instance.CheckersTakesForced = takesForced;
		}

		public void OnDotsBoxesToggled(bool autocomplete) {
			MinigameSettings.Instance.DotsBoxesAutocomplete = autocomplete;
		}

		public void OnFreecellAutoMoveToggled(bool autoMove) {
			MinigameSettings.Instance.FreecellAutoMove = autoMove;
		}

		public void OnLudoToggled(bool fourToWin) {
			MinigameSettings.Instance.LudoFourToWin = fourToWin;
		}
	}
}
