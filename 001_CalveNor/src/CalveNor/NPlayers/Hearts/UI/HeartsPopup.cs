/*
 * Shows a popup made of the HeartsPopupContent components under it and sends its next and restart
 * presses to callbacks passed to Show. Awake caches the JTransition on this object, all contents
 * including inactive ones, and the title's starting text. Show fills each content, rebuilds
 * layout, makes the transition visible and returns the value from its Show. Both button handlers
 * close the popup before running the stored callback.
 */
using System;
using CalveNor.NPlayers.Hearts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Hearts.UI
{
	using CalveNor.Shared.NPlayers;
	public partial class HeartsPopup : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text titleLabel;

		private JTransition _transition;

		private HeartsPopupContent[] _contents;

		private string _titleTemplate;

		private Action _onNext;

		private Action _onRestart;

		public bool IsOpen
		{
			get
			{
				// Unity's bool conversion makes a missing or destroyed transition count as closed.
				if ((bool)_transition)
				{
					return _transition.rectTransform.gameObject.activeInHierarchy;
				}
				return false;
			}
		}

		public float Show(HsGame game, Difficulty difficulty, Action onNext = null, Action onRestart = null)
		{
			float result = 0f;
			HeartsPopupContent[] contents = _contents;
			foreach (HeartsPopupContent heartsPopupContent in contents)
			{
				heartsPopupContent.gameObject.SetActive(value: false);
			}
			contents = _contents;
			foreach (HeartsPopupContent heartsPopupContent2 in contents)
			{
				heartsPopupContent2.gameObject.SetActive(value: true);
				heartsPopupContent2.InitContent(game, difficulty);
			}
			_onNext = onNext;
			_onRestart = onRestart;
			// Rebuilds layout at once so sizes set by InitContent apply before the transition
			// animates.
			LayoutRebuilder.ForceRebuildLayoutImmediate(_transition.rectTransform);
			if (_transition.hideType == HideType.Disable)
			{
				_transition.rectTransform.gameObject.SetActive(value: true);
				_transition.hideType = HideType.Hide;
			}
			foreach (PointIcon componentsInChildrenRecursively in _transition.GetComponentsInChildrenRecursively<PointIcon>())
			{
				componentsInChildrenRecursively.transition.hideType = HideType.Hide;
			}
			return Mathf.Max(result, _transition.Show());
		}

		public void Close()
		{
			_transition.Hide();
		}

		/// <summary>
		/// Returns the first content that is T or derived from it, or null when none is.
		/// </summary>
		public T GetContent<T>() where T : HeartsPopupContent
		{
			return Array.Find(_contents, (HeartsPopupContent c) => c is T) as T;
		}

		public void OnRestartPressed()
		{
			Close();
			if (_onRestart != null)
			{
				_onRestart();
			}
		}

		public void OnNextPressed()
		{
			Close();
			if (_onNext != null)
			{
				_onNext();
			}
		}

		private void Awake()
		{
			_transition = GetComponent<JTransition>();
			_contents = GetComponentsInChildren<HeartsPopupContent>(includeInactive: true);
			_titleTemplate = titleLabel.text;
		}
	}
}
