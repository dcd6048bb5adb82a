using UnityEngine;
using RentenorDungeon;
using UnityEngine.EventSystems;

/// <summary>
/// Base class for menu screens. Enter starts a timed transition, and EnterTransitionCompleted makes
/// the screen interactive. Exit does the same in reverse and deactivates the object at the end.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class InterfaceScreen : MonoBehaviour
{
    /// <summary>
    /// Type of screen
    /// </summary>
    [Header("Screen settings")]
    public InterfaceScreenType type;

    /// <summary>
    /// Allow the device to sleep while this screen is shown
    /// </summary>
    public bool allowsScreenSleep = true;

    /// <summary>
    /// Override back button destination so screens don't have to be one place each game
    /// </summary>
    public InterfaceScreenType backButtonDestinationOverride = InterfaceScreenType.Unknown;

    /// <summary>
    /// Sets the underlay that appears behind this screen
    /// </summary>
    public InterfaceUnderlayType underlayType = InterfaceUnderlayType.LightUnderlay;
    
    private CanvasGroup _cg;
    /// <summary>
    /// Fetched lazily and cached, so it also works if accessed before Awake.
    /// </summary>
    public CanvasGroup Group
    {
        get
        {
            if (_cg == null)
            {
                _cg = GetComponent<CanvasGroup>();
            }
            return _cg;
        }
    }

    [SerializeField]
    private float enterDuration = 0.6f;
    [SerializeField]
    private float exitDuration = 0.6f;
    /// <summary>
    /// A set override wins over the serialized duration. Both overrides are cleared when an exit
    /// completes, so each one lasts for a single enter/exit cycle.
    /// </summary>
    public float EnterDuration { get { return overrideEnterDuration.HasValue ? overrideEnterDuration.Value : enterDuration; } }
    public float ExitDuration { get { return overrideExitDuration.HasValue ? overrideExitDuration.Value : exitDuration; } }

    public GameObject defaultHighlightedButton;

    public bool playEnterSound = true;
    public bool playExitSound = true;

    public float? overrideEnterDuration;
    public float? overrideExitDuration;

    /// <summary>
    /// Sent when all animations are completed, tweens are at 100% (exit is backwards)
    /// </summary>
    public System.Action<InterfaceScreen> onExitTransitionComplete;
    public System.Action<InterfaceScreen> onEnterTransitionComplete;
    public System.Action<InterfaceScreen> onEnter;
    public System.Action<InterfaceScreen> onExit;

    [Header("Overlay settings")]
    public bool displayGameplayInterface = false;
    public bool displayCoins = false;
    public bool displayLevel = false;
    public bool displayLogo = false;
    public bool displayBackButton = false;
    public bool displayOptionsButton = false;
    [UnityEngine.Serialization.FormerlySerializedAs("requiresEnterTransitionColorUnderlay")]
    public bool requiresLogoTransition = false;

    protected bool lastExitWasInstant = false;
    public bool Active { get; protected set; }

    protected virtual void Awake()
    {
        
    }
    public virtual void PrepareToEnter(InterfaceScreen previousScreen)
    {
        
    }
    public virtual void Enter()
    {
        gameObject.SetActive(true);
        // The screen stays non-interactive until the enter transition completes, so clicks during
        // the animation are ignored.
        Group.interactable = false;
        Screen.sleepTimeout = (allowsScreenSleep) ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
        GetComponentsInChildren<HideDuringTutorial>().ForEach(x => x.Enter());
        if (onEnter != null)
        {
            onEnter(this);
        }
        // Outside play mode the transition is instant.
        EnterTransition(!Application.isPlaying);
    }

    /// <summary>
    /// Override to use your own sounds
    /// </summary>
    protected virtual void PlayTransitionSound(bool intro)
    {
        if (intro && playEnterSound)
        {
            InterfaceSoundsList.Instance.screenTransitionIntro.Play();
        }
        else if (!intro && playExitSound)
        {
            InterfaceSoundsList.Instance.screenTransitionOutro.Play();
        }
    }

    //called from enter
    protected virtual void EnterTransition(bool instant)
    {
        // The transition sound plays when the delay ends, not when it starts. An instant
        // transition uses a delay of zero. The delay is real time, so a screen that stops the
        // game's time (pause, cheats) still enters and leaves.
        CoAnimator.Callback(() =>
        {
            PlayTransitionSound(true);
            EnterTransitionCompleted();
        }, instant ? 0 : EnterDuration, true);
    }

    protected void EnterTransitionCompleted()
    {
        // Outside play mode Active stays false and no callbacks fire.
        if (!Application.isPlaying)
        {
            return;
        }
        Active = true;
        Group.interactable = true;
        if (RentenorEnvironment.usesControllerInput)
        {
            // With controller input, focus needs a starting button. Only non-gameplay screens warn
            // if none is set.
            if (defaultHighlightedButton != null)
            {
                EventSystem.current.SetSelectedGameObject(defaultHighlightedButton);
            }
            else if (type != InterfaceScreenType.Gameplay)
            {
                Debug.LogWarning(this + " is missing default button.");
            }
        }
        if (onEnterTransitionComplete != null)
        {
            onEnterTransitionComplete(this);
        }
        AfterEnterTransitionCompleted();
    }
    protected virtual void AfterEnterTransitionCompleted()
    {
        
    }

    public virtual void Exit(bool instant)
    {
        Active = false;
        // Recorded so subclasses can tell how the last exit happened.
        lastExitWasInstant = instant;
        // Instant exits do not raise onExit. onExitTransitionComplete still fires.
        if (onExit != null && !instant)
        {
            onExit(this);
        }
        Group.interactable = false;
        ExitTransition(instant);
    }

    //called from exit
    protected virtual void ExitTransition(bool instant)
    {
        CoAnimator.Callback(() =>
        {
            PlayTransitionSound(false);
            ExitTransitionCompleted();
        }, instant ? 0 : ExitDuration, true);
    }

    protected void ExitTransitionCompleted()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        // Clears per-transition animation and duration overrides so the next entry uses the
        // defaults.
        GetComponentsInChildren<AnimateInterfacePosition>().ForEach(x => x.ResetOverrides());
        GetComponentsInChildren<AnimateInterfaceAlpha>().ForEach(x => x.ResetOverrides());
        overrideEnterDuration = null;
        overrideExitDuration = null;
        if (onExitTransitionComplete != null)
        {
            onExitTransitionComplete(this);
        }
        // Subclass cleanup runs while the object is still active, before it is deactivated.
        AfterExitTransitionCompleted();
        gameObject.SetActive(false);
    }
    protected virtual void AfterExitTransitionCompleted()
    {

    }

    public virtual void HandleEscape()
    {
        // A screen that shows the back button goes where the button does. Otherwise the default
        // only warns; screens that react to the back key override this.
        if (displayBackButton)
        {
            InterfaceManager.Instance.BackButtonClicked();
            return;
        }
        Debug.LogWarning("HandleEscape is not override for " + this);
    }
}
