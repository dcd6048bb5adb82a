using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A countdown shown over an object: the time left until a moment of the unbiased clock
/// (UnbiasedTime), as h:mm:ss; once that moment comes the text clears and OnTimeout is raised.
/// </summary>
public class Countdown : MonoBehaviour
{
	[SerializeField]
	private TextMeshPro text;

	public event Action OnTimeout;

	private DateTime end;
	private bool running;

	/// <summary>
	/// Puts the countdown on the target, so it shows over it and goes with it.
	/// </summary>
	public void Init(Transform target)
	{
		transform.SetParent(target, false);
	}

	/// <summary>
	/// Counts down to the moment; a moment already past times out at the next frame.
	/// </summary>
	public void StartCountdown(DateTime time)
	{
		end = time;
		running = true;
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		TimeSpan left = end - UnbiasedTime.Instance.Now();
		if (left > TimeSpan.Zero)
		{
			text.text = left.ToString(@"h\:mm\:ss");
			return;
		}
		running = false;
		text.text = string.Empty;
		if (OnTimeout != null)
		{
			OnTimeout();
		}
	}
}
