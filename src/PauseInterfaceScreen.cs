/*
 * Pauses gameplay and returns to it after a countdown. Enter sets timeScale to 0 and immediately
 * calls Resume, so the countdown starts at once. Update then counts down in unscaled time and
 * moves to the Gameplay screen when the count reaches zero. Exit restores timeScale to 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PauseInterfaceScreen : InterfaceScreen
{
    [SerializeField]
    RentenorButton playerButton;
    [SerializeField]
    TextMeshProUGUI text;
    [SerializeField]
    RentenorButton endRunButton;

    public int countdown = 3;
    [ReadOnly] public float countdownDuration;
    [ReadOnly] public bool countdownStarted;

    public override void Enter()
    {
        base.Enter();

        InterfaceManager.Instance.PlayerCanMove = false;
        Time.timeScale = 0;
        // The countdown (3 by default) is reloaded on each Enter, so every pause starts the full
        // count.
        countdownDuration = countdown;

        playerButton.disabledAndHidden = false;
        text.enabled = false;
        
        countdownStarted = false;

        endRunButton.disabledAndHidden = false;
        Resume();
    }

    public override void Exit(bool instant)
    {
        base.Exit(instant);
        Time.timeScale = 1;
    }

    void Update()
    {
        if(Active && countdownStarted)
        {
            // Unscaled delta is needed because timeScale is 0 here. Scaled delta would stay zero,
            // and the countdown would never end.
            countdownDuration -= Time.unscaledDeltaTime;

            if (countdownDuration <= 0)
            {
                InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.Gameplay);
            }
            else
            {
                // RoundToInt shows the nearest whole second. With the default of 3, a remaining
                // time of 2.6 displays 3 and 0.4 displays 0.
                text.text = "" + Mathf.RoundToInt(countdownDuration);
            }
        }
    }

    public void Resume()
    {
        InterfaceManager.Instance.PlayerCanMove = true;
        playerButton.disabledAndHidden = true;
        text.enabled = true;
        countdownStarted = true;
        endRunButton.disabledAndHidden = true;
    }

    public override void HandleEscape()
    {
        // Do nothing.
    }
}
