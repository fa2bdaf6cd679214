using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using CalveNor.TwoPlayers.TapMatch.Shared.Model.Powers;
using CalveNor.TwoPlayers.TapMatch.Shared.View.UI;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch
{
	/// <summary>
	/// The level's interface (the power buttons, the tray) that a tutorial hides and brings back.
	/// </summary>
	internal class UIController : SingletonBaseView<UIController>
	{
		internal static UIController Instance
		{
			get
			{
				return instance;
			}
		}

		[SerializeField]
		private GameObject[] components;

		internal void ShowComponents()
		{
			foreach (GameObject component in this.components)
			{
				component.SetActive(true);
			}
		}

		// There is no shop here: the popup of the Back power's plays opens instead.
		internal void OpenShop()
		{
			PowerPopupView.Instance.Open(null, Power.FindByShortType("Back"), null);
		}
	}

	internal class PlayersInterfaceController : SingletonBaseView<PlayersInterfaceController>
	{
		internal static PlayersInterfaceController Instance
		{
			get
			{
				return instance;
			}
		}

		[SerializeField]
		internal Transform PlayerPowers;

		internal Vector3 WorldToScreenPoint(Vector3 position)
		{
			return Camera.main.WorldToScreenPoint(position);
		}

		// Shows the first count power buttons.
		internal void ActivatePlayerPowers(int count)
		{
			this.PlayerPowers.gameObject.SetActive(true);
			for (int i = 0; i < this.PlayerPowers.childCount; i++)
			{
				this.PlayerPowers.GetChild(i).gameObject.SetActive(i < count);
			}
		}
	}

	internal static class TextUtils
	{
		// Text for a TMP label: escaped line breaks become real ones; TMP reads the <b> tags itself.
		internal static string ParseText(string text)
		{
			return text.Replace("\\n", "\n");
		}
	}
}
