using System;
using UnityEngine;

/// <summary>
/// A clock the player cannot move by changing the device's date: the device time is read once,
/// when the clock starts, and from then on it advances only with the real time the game has run.
/// A later change of the device clock during the session leaves Now() unchanged; the next session
/// starts again from the device time.
/// </summary>
public class UnbiasedTime : Singleton<UnbiasedTime>
{
	bool started;
	DateTime deviceTimeAtStart;
	float realtimeAtStart;

	protected override void Awake()
	{
		base.Awake();
		StartClock();
	}

	void StartClock()
	{
		if (started)
		{
			return;
		}
		started = true;
		deviceTimeAtStart = DateTime.Now;
		realtimeAtStart = Time.realtimeSinceStartup;
	}

	/// <summary>The current local time: the device time at start plus the real seconds run since.</summary>
	public DateTime Now()
	{
		StartClock();
		return deviceTimeAtStart.AddSeconds(Time.realtimeSinceStartup - realtimeAtStart);
	}
}
