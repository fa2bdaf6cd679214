/*
 * Adds shot feedback and first-contact tracking to a ball. DOTween scales the input marker, and
 * each shot reports the first ball struck through OnFirstBilliardHit, which ControllerPool uses to
 * judge a wrong first hit.
 */
using System;
using DG.Tweening;
using CalveNor.FourPlayers.Pool;
using UnityEngine;

namespace CalveNor.FourPlayers.Pool;

public class BilliardWhite : Billiard
{
	[SerializeField]
	private GameObject _inputFeedback;

	[SerializeField]
	private float _velocityThreshold;

	/// <summary>
	/// The first ball struck since ResetFirstHit, which each shot calls.
	/// </summary>
	private Billiard _firstBilliardHit;

	public Action<Billiard> OnFirstBilliardHit;

	public void ResetFirstHit()
	{
		_firstBilliardHit = null;
	}

	public void AnimateInputFeedback()
	{
		_inputFeedback.transform.DOScale(new Vector3(0.07f, 0.07f, 0.07f), 1.5f).SetEase(Ease.Linear);
	}

	public void HideInputFeedback()
	{
		_inputFeedback.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.25f).SetEase(Ease.Linear);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// A contact with a non-ball collider leaves the field null, so the next contact is still
		// checked. A slow first ball fills the slot without firing the event.
		if (_firstBilliardHit != null)
			return;
		_firstBilliardHit = collision.collider.GetComponent<Billiard>();
		if (!(_firstBilliardHit == null))
		{
			Rigidbody2D component = collision.collider.GetComponent<Rigidbody2D>();
			if (!(component == null) && !(component.linearVelocity.magnitude < _velocityThreshold))
			{
				OnFirstBilliardHit?.Invoke(_firstBilliardHit);
			}
		}
	}
}
