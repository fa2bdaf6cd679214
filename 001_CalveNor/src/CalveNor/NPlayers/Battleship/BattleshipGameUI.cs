/*
 * Drives the gameplay overlay: a separator and the per-player panels that list ships. Each call
 * checks ControllerBattleship.Settings.Players. With three or more players it uses _playerPanels,
 * indexed by the Player value. With fewer it uses the _1v1uiShipsContainer entries, matched by
 * their player field. Initialize only stores the controller.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	public class BattleshipGameUI : MonoBehaviour
	{
		[SerializeField] [Header("References")]
		private Transizione _separator;
		[SerializeField]
		private List<Transizione>                  _playerPanels;
		[SerializeField]
		private RectTransform                      _uiShipsContainer;
		[SerializeField]
		private List<UIGameplayPlayerContainer> _1v1uiShipsContainer;
		[SerializeField]
		private UIShip                             _uiShipPrefab;
		private ControllerBattleship               _controller;
		

		public void Initialize(ControllerBattleship controller)
		{
			_controller = controller;
		}

		public void SetActive(bool active)
		{
			_separator.SetActive(active);
		}

		public void ChangePlayer(Player player)
		{
			// The panel order must match the Player enum values. The current player's panel fades
			// in and every other panel fades out.
			if (ControllerBattleship.Settings.Players >= 3)
			{
				for (var i = 0; i < _playerPanels.Count; i++)
				{
					if (i == (int)player)
					{
						_playerPanels[i].Show();
					}
					else
					{
						_playerPanels[i].Hide();
					}
				}
				return;
			}
			// In the two-player layout, every container is hidden first and then only the entries
			// for this player are shown, both without fading.
			foreach (var panel in _1v1uiShipsContainer)
            {
                panel.panel.HideNoFade();
            }

			foreach (var panel in _1v1uiShipsContainer.Where(p => p.player == player))
            {
				panel.panel.ShowNoFade();
            }
		}

		public void HidePanels()
		{
			if (ControllerBattleship.Settings.Players >= 3)
			{
				foreach (var panel in _playerPanels)
				{
					panel.HideNoFade();
				}
				return;
			}
			foreach (var panel in _1v1uiShipsContainer)
            {
                panel.panel.HideNoFade();
            }
		}

		/// <summary>
		/// With the defaults, the separator is shown with a fade.
		/// </summary>
		public void SetSeparatorEnabled(bool enabled = true, bool animated = true)
		{
			if (enabled)
			{
				if (animated)
					_separator.Show();
				else
					_separator.ShowNoFade();
			}
			else
			{
				if (animated)
					_separator.Hide();
				else
					_separator.HideNoFade();
			}
		}

		public void SetAllShipsEnabled(Player player, bool enabled)
		{
			// Switches the shared ship container and fades out every per-player panel.
			_uiShipsContainer.gameObject.SetActive(enabled);
			foreach (var panel in _playerPanels)
			{
				panel.Hide();
			}
		}

		/// <summary>
		/// Blue ship indices past the first container's count spill into the second container. If
		/// the first container holds 5 ships, Blue index 6 maps to index 1 of the second container.
		/// Any other case takes the first container whose player matches. First throws if no
		/// container matches.
		/// </summary>
		private UnityEngine.UI.Image Ship1v1(Player player, int shipIndex)
		{
			if (player == Player.Blue && shipIndex >= _1v1uiShipsContainer[0].uiShips.Count)
				return _1v1uiShipsContainer[1].uiShips[shipIndex - _1v1uiShipsContainer[0].uiShips.Count];
			return _1v1uiShipsContainer.First(p => p.player == player).uiShips[shipIndex];
		}

		public void SetShipEnabled(Player player, int shipIndex, bool enabled)
		{
			if (ControllerBattleship.Settings.Players < 3)
			{
				Ship1v1(player, shipIndex).SetShipEnabled(enabled);
				return;
			}
			// Each panel must carry a UIGameplayPlayerContainer, and shipIndex must be inside its
			// uiShips list.
			_playerPanels[(int)player].GetComponent<UIGameplayPlayerContainer>().uiShips[shipIndex].SetShipEnabled(enabled);
		}

		public void SetShipColor(Player player, int shipIndex, Color color)
		{
			if (ControllerBattleship.Settings.Players < 3)
			{
				Ship1v1(player, shipIndex).SetColor(color);
				return;
			}
			_playerPanels[(int)player].GetComponent<UIGameplayPlayerContainer>().uiShips[shipIndex].SetColor(color);
		}

		public void SetAllShipsColor(Player player, Color color)
		{
			// Always goes through _playerPanels at (int)player and colours every ship in that
			// panel.
			foreach (var ship in _playerPanels[(int)player].GetComponent<UIGameplayPlayerContainer>().uiShips)
				ship.SetColor(color);
		}

		public void PlaySinkEffect(Player player, int shipIndex)
		{
			if (ControllerBattleship.Settings.Players < 3)
			{
				Ship1v1(player, shipIndex).PlaySinkEffect();
				return;
			}
			_playerPanels[(int)player].GetComponent<UIGameplayPlayerContainer>().uiShips[shipIndex].PlaySinkEffect();
		}
	}
}
