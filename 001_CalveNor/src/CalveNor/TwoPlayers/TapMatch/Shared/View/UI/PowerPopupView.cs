using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Shared.Model.Powers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.TwoPlayers.TapMatch.Shared.View.UI
{
	/// <summary>
	/// Opens when a power with no plays left is pressed: it names the power; more plays would come from a rewarded
	/// video, and none is ever ready here, so it only closes.
	/// </summary>
	internal class PowerPopupView : SingletonBaseView<PowerPopupView>
	{
		internal static PowerPopupView Instance
		{
			get
			{
				return instance;
			}
		}

		[SerializeField]
		private GameObject window;

		[SerializeField]
		private TMP_Text powerText;

		[SerializeField]
		private Button closeButton;

		internal bool isOpen { get; private set; }

		internal override void Awake()
		{
			base.Awake();
			this.closeButton.onClick.AddListener(this.Close);
		}

		internal void Open(Button sourceButton, Power power, Button button)
		{
			this.powerText.text = power.GetShortType();
			this.window.SetActive(true);
			this.isOpen = true;
		}

		private void Close()
		{
			this.window.SetActive(false);
			this.isOpen = false;
		}
	}
}
