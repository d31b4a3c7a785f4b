/*
 * Shows a countdown label and a fill bar for a timed item. The fill is measured against a baseline
 * of the largest remaining time seen.
 */
using UnityEngine;
using System;

public class UITimedItemSlot : MonoBehaviour
{
	[SerializeField] protected UILabel _timerLabel;
	[SerializeField] protected UISprite _progressSprite;

	double _initialSecondsLeft;

	public void Init(TimeSpan timeSpan)
	{
		UpdateInfo(timeSpan);
		// Overwrites the baseline after UpdateInfo, so a slot that is initialized again can start
		// from a shorter time.
		_initialSecondsLeft = timeSpan.TotalSeconds;
	}

	public virtual void UpdateInfo(TimeSpan timeSpan)
	{
		_timerLabel.text = TimeManager.TimeSpanToString(timeSpan);

		if (_progressSprite == null)
		{
			return;
		}

		double secondsLeft = timeSpan.TotalSeconds;

		// Raises the baseline when more time remains than before, which keeps the fill at 1 or
		// below.
		if (_initialSecondsLeft < secondsLeft)
		{
			_initialSecondsLeft = secondsLeft;
		}

		// For example, 30 s left of 120 s gives a fill of 0.25. A zero baseline gives 0.
		_progressSprite.fillAmount = _initialSecondsLeft > 0 ? (float)(secondsLeft / _initialSecondsLeft) : 0;
	}

	public virtual void OnPressed()
	{

	}

	protected virtual void ConfirmPressed()
	{

	}
}
