using UnityEngine;

/// <summary>
/// Draws the eye to a button: while twinkling, its twinkle overlay pulses in and out. Screens turn
/// it on when the button's action is worth taking (e.g. a hero can be afforded) and off otherwise.
/// </summary>
public class TwinkleButton : MonoBehaviour
{
	/// <summary>The glint drawn over the button; hidden while not twinkling.</summary>
	[SerializeField]
	private CanvasGroup twinkle;
	/// <summary>Seconds for one pulse, in and out.</summary>
	[SerializeField]
	private float period = 1.2f;

	private bool twinkling;
	private float startTime;

	void Awake()
	{
		// Nothing twinkles until a screen asks for it.
		if (!twinkling && twinkle != null)
		{
			twinkle.alpha = 0f;
		}
	}

	public void StartTwinkle()
	{
		if (twinkling)
		{
			return;
		}
		twinkling = true;
		startTime = Time.unscaledTime;
	}

	public void StopTwinkle()
	{
		twinkling = false;
		if (twinkle != null)
		{
			twinkle.alpha = 0f;
		}
	}

	void Update()
	{
		if (!twinkling || twinkle == null || period <= 0)
		{
			return;
		}
		// 0 at the start of each period, 1 halfway, back to 0 at its end. Real time, so it also
		// pulses on menus shown while the game is paused.
		float phase = ((Time.unscaledTime - startTime) % period) / period;
		twinkle.alpha = 0.5f - 0.5f * Mathf.Cos(phase * 2f * Mathf.PI);
	}
}
