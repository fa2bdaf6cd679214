/*
 * Shows one player's line in a Hearts score table: name, rank, running total, and this round's
 * hearts count and queen-of-spades marker. InitContent resets the row, shows the previous total
 * and stores the new one. AddRoundHeart and ShowRoundQos fill the round markers.
 * AnimateRoundToTotal then plays a timed sequence that re-shows the markers, hides them and counts
 * the total text up. The timing runs through coroutines on this object, so the sequence needs the
 * row to be active.
 */
using System;
using System.Collections;
using CalveNor.NPlayers.Hearts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Hearts.UI
{
	public partial class HeartsScoreRow : MonoBehaviour
	{
		[Serializable]
		private struct RankProps
		{
			public GameObject Icon;

			public Color BackgroundColor;
		}

		[SerializeField]
		private Color _defaultTextColor;

		[Tooltip("Color used for text when the row is for the user.")]
		[SerializeField]
		private Color _userTextColor;

		[Tooltip("Color used for text when player's score is over the target that ends a game.")]
		[SerializeField]
		private Color _gameEnderTextColor;

		[Tooltip("Properties to use for each rank. Properties for rank i are at index i-1.")]
		[SerializeField]
		private RankProps[] _rankProps;

		[Header("UI Elements")]
		[Tooltip("Background where color is set depending on rank.")]
		[SerializeField]
		private Image _background;

		[Tooltip("Text for the player's name. Always set to User Text Color when row is for user.")]
		[SerializeField]
		private TMP_Text _playerNameText;

		[Tooltip("Text for the total points during the game for this player.")]
		[SerializeField]
		private TMP_Text _totalPointsText;

		private int _displayedTotalPoints;

		/// <summary>
		/// Target score from the game meta; when GameUtils.HighThanTargetTotal returns true for the
		/// shown total and this value, the total text takes _gameEnderTextColor.
		/// </summary>
		private int _targetTotal;

		private Color _pointsColor;

		[Header("Round Points")]
		[SerializeField]
		private JTransition _heartsPointFrame;

		[SerializeField]
		private TMP_Text _heartsPointText;

		[SerializeField]
		private JTransition _qosPointFrame;

		[SerializeField]
		private float _totalSequenceDelay;

		/// <summary>
		/// Hearts added by AddRoundHeart since InitContent reset it to 0.
		/// </summary>
		private int _displayedRoundHeartPoints;

		public HsPlayerId PlayerId { get; private set; }

		public void InitContent(HsGame game, HsPlayerState player, int rank)
		{
			PlayerId = player.Id;
			SetRank(rank);
			bool isUser = player.Id == GameManager.userId;
			_playerNameText.text = player.Name.Value;
			_playerNameText.color = (isUser ? _userTextColor : _defaultTextColor);
			_totalPointsText.color = _pointsColor;
			// The total starts at the previous total; AnimateRoundToTotal later counts it up to
			// the new one, which is kept here.
			_displayedTotalPoints = player.PreviousTotalPoints;
			_targetTotal = game.Meta.TargetScore;
			_displayedRoundHeartPoints = 0;
			UpdateTotalDisplayPoints();
			_displayedTotalPoints = player.Score.Total;
			// Both round frames go back to width 64 and are hidden, child included, so a reused
			// row drops the previous round's widening.
			_heartsPointFrame.rectTransform.sizeDelta = new Vector2(64f, _heartsPointFrame.rectTransform.sizeDelta.y);
			_heartsPointFrame.gameObject.SetActive(value: false);
			_heartsPointFrame.transform.GetChild(0).gameObject.SetActive(value: false);
			_qosPointFrame.rectTransform.sizeDelta = new Vector2(64f, _qosPointFrame.rectTransform.sizeDelta.y);
			_qosPointFrame.gameObject.SetActive(value: false);
			_qosPointFrame.transform.GetChild(0).gameObject.SetActive(value: false);
		}

		private void UpdateTotalDisplayPoints()
		{
			_totalPointsText.text = "TOTAL: " + _displayedTotalPoints;
			_totalPointsText.color = ((!GameUtils.HighThanTargetTotal(_displayedTotalPoints, _targetTotal)) ? _pointsColor : _gameEnderTextColor);
		}

		public Transform HeartsPointsTransform => _heartsPointFrame.transform;

		public Transform QosPointsTransform => _qosPointFrame.transform;

		public void AddRoundHeart()
		{
			_displayedRoundHeartPoints++;
			_heartsPointText.text = _displayedRoundHeartPoints.ToString();
			RectTransform rectTransform = _heartsPointFrame.rectTransform;
			// Widens the frame by the text's growth past its rect, so the frame follows longer
			// counts such as 10.
			rectTransform.sizeDelta = rectTransform.sizeDelta + new Vector2(_heartsPointText.preferredWidth - _heartsPointText.rectTransform.sizeDelta.x, 0f);
		}

		public void ShowRoundQos()
		{
			_qosPointFrame.Show();
		}

		public float ShowPointsForMoonshotDuration => 0.3f;

		public float HidePointsForMoonshotDuration => 0.3f;

		public void ShowPointsForMoonshot()
		{
			_heartsPointFrame.Show(ShowPointsForMoonshotDuration);
			_qosPointFrame.Show(ShowPointsForMoonshotDuration);
		}

		public void HidePointsForMoonshot()
		{
			_heartsPointFrame.Hide(HidePointsForMoonshotDuration);
			_qosPointFrame.Hide(HidePointsForMoonshotDuration);
		}

		/// <summary>
		/// Coroutines cannot start on an inactive object, so an inactive row shows the new total at
		/// once; either way the method returns delay plus _totalSequenceDelay.
		/// </summary>
		public float AnimateRoundToTotal(float delay)
		{
			GameObject gameObject = base.gameObject;
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(AnimateTotalSequence(delay));
			}
			else
			{
				_totalPointsText.text = "TOTAL: " + _displayedTotalPoints;
			}
			return delay + _totalSequenceDelay;
		}

		/// <summary>
		/// After the delay, if either round frame is active, it re-shows them over 0.3 s with a
		/// sound and runs doNext after 0.6 s; otherwise doNext runs at once. doNext waits 0.2 s,
		/// hides the frames over 0.3 s, and after another 0.3 s counts the total text to the new
		/// total over 0.75 s. With active frames that is about 1.85 s after the delay in all.
		/// </summary>
		private IEnumerator AnimateTotalSequence(float delay)
		{
			yield return new WaitForSeconds(delay);
			Action doNext = delegate
			{
				StartCoroutine(HeartsGameManager.Instance.CoroutineTimer(0.2f, delegate
				{
					HidePointsForMoonshot();
					StartCoroutine(HeartsGameManager.Instance.CoroutineTimer(0.3f, delegate
					{
						AudioManager.SoundFactory.PlaySfxPointingTotal();
						StartCoroutine(HeartsGameManager.Instance.TweenTextValue(_totalPointsText.gameObject, "TOTAL: ", _displayedTotalPoints, 0.75f, delegate
						{
						}));
					}));
				}));
			};
			if (_heartsPointFrame.gameObject.activeInHierarchy || _qosPointFrame.gameObject.activeInHierarchy)
			{
				ShowPointsForMoonshot();
				AudioManager.SoundFactory.PlaySfxPointingScore();
				StartCoroutine(HeartsGameManager.Instance.CoroutineTimer(0.6f, doNext));
			}
			else
			{
				doNext();
			}
		}
	}
}
