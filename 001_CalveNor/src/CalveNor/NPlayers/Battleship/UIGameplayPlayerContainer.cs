using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Battleship
{
    public class UIGameplayPlayerContainer : MonoBehaviour
    {
        /// <summary>
        /// Indexes match the order of this list as assigned in the Inspector.
        /// </summary>
        [SerializeField] private List<Image> _ships;

        public void SetShipActive(int index, bool active)
        {
            // Only the Image component is toggled; the GameObject stays active, so the icon keeps
            // its layout slot. An index outside the list throws.
            _ships[index].enabled = active;
        }

        public void SetAllShipsActive(bool active)
        {
            foreach (var ship in _ships)
            {
                ship.enabled = active;
            }
        }

        /// <summary>
        /// The colour tints the sprite, so white shows it unchanged.
        /// </summary>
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
        }
    }
}
