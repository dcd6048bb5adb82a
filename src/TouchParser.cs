using UnityEngine;

/// <summary>
/// The touch of this frame, read from the pointer (the engine reports the first touch as the mouse
/// too): where it is, how far and how fast it moved since the last frame, how long it has been down,
/// and whether it was lifted this frame.
/// </summary>
public class TouchParser : Singleton<TouchParser>
{
	private TouchData touch;
	private int parsedFrame = -1;

	/// <summary>This frame's touch; null when nothing touches the screen and nothing was lifted this frame.</summary>
	public TouchData GetTouchData()
	{
		if (parsedFrame != Time.frameCount)
		{
			parsedFrame = Time.frameCount;
			Parse();
		}
		return touch;
	}

	private void Parse()
	{
		bool down = Input.GetMouseButton(0);
		if (touch == null || touch.TouchEnded)
		{
			touch = down ? new TouchData { Position = Input.mousePosition, startTime = Time.unscaledTime } : null;
			return;
		}
		Vector2 position = Input.mousePosition;
		touch.DeltaPosition = position - touch.Position;
		touch.Velocity = Time.unscaledDeltaTime > 0f ? touch.DeltaPosition / Time.unscaledDeltaTime : Vector2.zero;
		touch.Position = position;
		touch.TouchEnded = !down;
	}
}

/// <summary>
/// A touch as TouchParser reads it: positions in screen pixels, velocity in pixels a second.
/// </summary>
public class TouchData
{
	public Vector2 Position;
	public Vector2 DeltaPosition;
	public Vector2 Velocity;
	public bool TouchEnded;
	internal float startTime;

	/// <summary>Seconds since the touch began.</summary>
	public float Duration { get { return Time.unscaledTime - startTime; } }
}
