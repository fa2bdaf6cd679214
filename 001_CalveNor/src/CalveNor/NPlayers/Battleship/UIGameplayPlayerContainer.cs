/*
 * Drives one player's row of ship icons in the gameplay UI: the container owns a serialized list
 * of Images and shows, hides or tints them one by index or all at once. Sinking is handed to the
 * UIShipIcon extension methods, which fade an icon with a DOTween colour tween. Indexed calls go
 * straight to the list, so a bad index throws.
 */
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Battleship
{
    public class UIGameplayPlayerContainer : MonoBehaviour
    {
        [SerializeField] private List<Image> _ships;
        public Player player;
        public Transizione panel;

        public List<Image> uiShips => _ships;

        public void SetShipActive(int index, bool active)
        {
            _ships[index].enabled = active;
        }

        public void SetAllShipsActive(bool active)
        {
            foreach (var ship in _ships)
            {
                ship.enabled = active;
            }
        }

        public void SetShipColor(int index, Color color)
        {
            _ships[index].color = color;
        }

        public void SetAllShipsColor(Color color)
        {
            foreach (var ship in _ships)
            {
                ship.color = color;
            }
        }

        public void PlaySinkEffect(int  index)
        {
            // Image has no PlaySinkEffect of its own, so this resolves to the UIShipIcon extension
            // below.
            _ships[index].PlaySinkEffect();
        }
    }

    /// <summary>A ship's icon in the game UI: shown, tinted, and sunk (it fades and turns grey).</summary>
    public static class UIShipIcon
    {
        public static void SetShipEnabled(this Image icon, bool enabled)
        {
            icon.enabled = enabled;
        }

        public static void SetColor(this Image icon, Color color)
        {
            icon.color = color;
        }

        public static void PlaySinkEffect(this Image icon)
        {
            // Tweens from the icon's current colour to half-grey at half alpha over 0.3 seconds,
            // leaving the image enabled.
            icon.DOColor(new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.3f);
        }
    }
}
