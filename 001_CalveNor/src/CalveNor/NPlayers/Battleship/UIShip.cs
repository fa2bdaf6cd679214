/*
 * Shows one ship type's sprite with a count label. AddShip and SubtractShip change a private
 * counter and redraw it through SetCount, which switches the text to the disabled colour at
 * exactly zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Battleship
{
    public class UIShip : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private TextMeshProUGUI _countText;
        [SerializeField] private Color _enabledColor;
        [SerializeField] private Color _disabledColor;
        private int _count;

        public void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }

        public void AddShip()
        {
            ++_count;
            SetCount(_count);
        }

        public void SubtractShip()
        {
            --_count;
            SetCount(_count);
        }

        /// <summary>
        /// Only redraws the label and never stores count in _count. After SetCount(3), a later
        /// AddShip still counts from the old _count. A negative count keeps the enabled colour.
        /// </summary>
        public void SetCount(int count)
        {
            _countText.text = count.ToString();
            _countText.color = count == 0 ? _disabledColor : _enabledColor;
        }
    }
}
