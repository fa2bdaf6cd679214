/*
 * Builds the Loader scene on request. Register gives SceneManager the builder for the name Loader.
 * Build creates the camera, a PopupManager, an AudioManager and the scene loader as top-level
 * objects, then a root with a 1080 x 1920 canvas. The canvas holds the cover, a safe area of
 * popups with the terms and web-view popups, and an OfflineGamesLoaderView that gets the cover,
 * its canvas group and transition, the logo toggler, a coroutine queue, the camera and a dark-mode
 * reapplier.
 */
using CalveNor.OfflineGames.Loader;
using CalveNor.OfflineGames.Loader.WebViewPopup;
using CalveNor.OfflineGames.Popups;
using CalveNor.Shared.Views;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The first scene, Loader: the offline games' loader with its scene loader, the popup manager and the sound
	/// player the app keeps, and the terms popup the loader opens before it loads Main.
	/// </summary>
	static class Loader
	{
		static void Register()
		{
			SceneManager.AddBuilder("Loader", Build);
		}

		static void Build()
		{
			// The camera is made first, so the FindObjectOfType call at the end finds it.
			new GameObject("Camera").AddComponent<Camera>();
			new GameObject("PopupManager").AddComponent<PopupManager>();
			AudioManager audioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
			audioManager.numeroCanali = 4;

			GameObject root = new GameObject("Loader");
			// The scene loader stays outside the Loader root.
			new GameObject("SceneLoader").AddComponent<OfflineGamesSceneLoader>();
			Canvas canvas = Make.Ui("Canvas", root.transform, 1080f, 1920f).AddComponent<Canvas>();
			// The scaler's reference resolution matches the canvas size.
			canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);

			// The splash that covers the screen while loading; a transition fades it.
			GameObject cover = Make.Ui("Cover", canvas.transform, 1080f, 1920f, typeof(CanvasGroup));
			Transizione coverTransizione = cover.AddComponent<Transizione>();
			// The toggler gets one Image and two sprites, one for light mode and one for dark
			// mode.
			OfflineGamesLoaderViewGraphicToggler logo = Make.Ui("Logo", cover.transform).AddComponent<OfflineGamesLoaderViewGraphicToggler>();
			Make.Set(logo, "image", logo.gameObject.AddComponent<Image>());
			Make.Set(logo, "lightModeSprite", Make.Sprite("logo_light"));
			Make.Set(logo, "darkModeSprite", Make.Sprite("logo_dark"));
			// The cover starts inactive.
			cover.SetActive(false);

			GameObject popups = Make.Ui("Popups", Make.Ui("SafeArea", canvas.transform, 1080f, 1920f).transform, 1080f, 1920f);
			popups.AddComponent<PopupsContainer>();
			TermsPopupView terms = Make.Popup<TermsPopupView>("Terms", popups.transform);
			Make.Text("Title", Make.Window(terms), "Welcome!");
			Make.Text("Body", Make.Window(terms), "Please accept the terms of use and the privacy policy to play. You confirm you are over 16.");
			// Accept is wired to AcceptPressed and sits 600 px below the window centre.
			Make.Button("Accept", Make.Window(terms), terms, nameof(TermsPopupView.AcceptPressed)).transform.localPosition = new Vector3(0f, -600f);
			// The links of the terms text, and the popup they open.
			foreach ((string name, string link) in new[] { ("Gdpr", TermsUtils.LINKID_GDPR), ("California", TermsUtils.LINKID_CALIFORNIA_INFORMATION) })
			{
				// The link tag carries the id that TermsHyperlinkHandler handles on this text.
				TMP_Text text = Make.Text(name, Make.Window(terms), "<link=\"" + link + "\">" + name + "</link>");
				// The size is estimated from the text: for example, Gdpr at font size 40 comes to
				// 4 x 40 x 0.5 = 80 wide and 48 high.
				text.rectTransform.sizeDelta = new Vector2(name.Length * text.fontSize * 0.5f, text.fontSize * 1.2f);
				// The GDPR link sits 100 px above the California one.
				text.transform.localPosition = new Vector3(0f, link == TermsUtils.LINKID_GDPR ? -300f : -400f);
				text.gameObject.AddComponent<TermsHyperlinkHandler>();
			}
			WebViewPopupView webView = Make.Popup<WebViewPopupView>("WebView", popups.transform);
			webView.titleL10nUI = Make.Text("Title", Make.Window(webView), "").gameObject.AddComponent<Traduzione_UI>();
			webView.contentRectTransform = (RectTransform)Make.Ui("Content", Make.Window(webView), 1000f, 1500f).transform;
			webView.bodyText = Make.Text("Body", webView.contentRectTransform, "");
			// Close sits at the top right and calls PopupView.ClosePressed.
			Make.Button("Close", Make.Window(webView), webView, nameof(PopupView.ClosePressed)).transform.localPosition = new Vector3(450f, 850f);

			// The queue is added here so that GetComponent finds it when the loader is given its
			// fields below.
			root.AddComponent<CoroutineQueueComponent>();
			OfflineGamesLoaderView loader = root.AddComponent<OfflineGamesLoaderView>();
			Make.Set(loader, "loaderCover", cover);
			Make.Set(loader, "loaderCoverCanvasGroup", cover.GetComponent<CanvasGroup>());
			Make.Set(loader, "fadeDuration", 0.3f);
			Make.Set(loader, "coroutineQueueComponent", root.GetComponent<CoroutineQueueComponent>());
			Make.Set(loader, "loaderCoverTransizione", coverTransizione);
			// This is the camera made at the start of Build, the only one Build creates.
			Make.Set(loader, "baseCamera", Object.FindObjectOfType<Camera>());
			Make.Set(loader, "darkModeReapplier", root.AddComponent<DarkModeReapplierComponent>());
			Make.Set(loader, "logoToggler", logo);
		}
	}
}
