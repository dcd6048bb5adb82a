/*
 * Drives the options screen. Each button handler changes a setting through a shared manager
 * singleton, sends a GameAnalytics design event, and then calls Refresh. Refresh rereads every
 * setting from those managers and redraws the icons, labels and group visibility. Refresh also
 * runs on every Enter, so the screen holds no copy of the settings of its own. Quality cycles
 * Fast, Normal, Extra and back to Fast, and a saved AutoDetermine is first resolved to the live
 * quality level. Sign-in and sync go through confirm dialogs and asynchronous callbacks, and a
 * waiting indicator covers the time until those callbacks run.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class OptionsInterfaceScreen : InterfaceScreen
{
    [SerializeField]
    [Header("Language and Leaderboards")]
    RentenorButton languageButton;

    [Header("Quality")]

    [SerializeField]
    RentenorButton qualityButton;

    [SerializeField]
    Sprite qualityFast;
    [SerializeField]
    Sprite qualityNormal;
    [SerializeField]
    Sprite qualityExtra;

    [Header("Recording")]

    [SerializeField]
    RentenorButton recordingButton;
    [SerializeField]
    RentenorButton everyplayButton;
    [SerializeField]
    Sprite recordingOn;
    [SerializeField]
    Sprite recordingOff;
    [SerializeField]
    CanvasGroup recordingGroup;

    [Header("Sounds")]

    [SerializeField]
    RentenorButton playSoundsButton;
    [SerializeField]
    RentenorButton playMusicButton;
    [SerializeField]
    Sprite playSoundsOn;
    [SerializeField]
    Sprite playSoundsOff;
    [SerializeField]
    Sprite playMusicOn;
    [SerializeField]
    Sprite playMusicOff;

    [Header("Social")]

    [SerializeField]
    RentenorButton loginButton;
    [SerializeField]
    RentenorButton syncButton;
    [SerializeField]
    CanvasGroup loginGroup;
    [SerializeField]
    CanvasGroup loginIntroGroup;

    protected override void Awake()
    {
        base.Awake();
        // Subscribing in Awake rather than Enter keeps the language button title updated even
        // while this screen is not showing.
        InterfaceManager.Instance.onLanguageChange += LanguageChanged;
    }

    void LanguageChanged(SystemLanguage language)
    {
        // The name from LanguageNames is set through UnlocalizedTitle, so it is displayed as given
        // rather than used as a localization ID.
        languageButton.UnlocalizedTitle = InterfaceManager.Instance.LanguageNames[language];
    }

    public override void Enter()
    {
        base.Enter();
        Refresh();
    }

    /// <summary>
    /// Returns the quality the screen should display. Outside play mode it is fixed to Extra
    /// without reading SaveManager. A saved AutoDetermine is mapped from QualityManager's current
    /// level, and any other saved choice is returned unchanged.
    /// </summary>
    QualityOptionSetting GetActiveQualitySetting() 
    {
        if (Application.isPlaying == false) { return QualityOptionSetting.Extra; }

        var option = SaveManager.Instance.optionSettings.quality;

        if (option == QualityOptionSetting.AutoDetermine)
        {
            return GetQualityOption(QualityManager.QualityLevel);
        }
        else
        {
            return option;
        }
    }

    /// <summary>
    /// Maps the engine-side quality level onto the matching option value. An unrecognised level
    /// logs an error and falls back to Normal instead of throwing.
    /// </summary>
    QualityOptionSetting GetQualityOption(RentenorDungeon.QualityLevel qualityLevel)
    {
        switch (qualityLevel)
        {
            case RentenorDungeon.QualityLevel.Fast:
                return QualityOptionSetting.Fast;
            case RentenorDungeon.QualityLevel.Normal:
                return QualityOptionSetting.Normal;
            case RentenorDungeon.QualityLevel.Extra:
                return QualityOptionSetting.Extra;
            default:
                Debug.LogError("Unknown QualityLevel " + qualityLevel + ", could not convert into QualityOptionSetting. Defaulting to Normal.");
                return QualityOptionSetting.Normal;
        }
    }

    /// <summary>
    /// Redraws every control from current manager state alone, so it is safe to call after any
    /// change or on Enter without passing anything in.
    /// </summary>
    void Refresh()
    {
        // A value other than Fast, Normal or Extra leaves the quality icon as it was, since the
        // switch has no default branch.
        switch (GetActiveQualitySetting()) {
            case QualityOptionSetting.Fast:
                qualityButton.IconSprite = qualityFast;
                break;
            case QualityOptionSetting.Normal:
                qualityButton.IconSprite = qualityNormal;
                break;
            case QualityOptionSetting.Extra:
                qualityButton.IconSprite = qualityExtra;
                break;
        }

        recordingButton.IconSprite = RecordingManager.EnabledRecording ? recordingOn : recordingOff;

        // Music shows as off when the user muted all sound or muted ambience alone. The music
        // button is locked while all sound is muted, so music can only be toggled separately while
        // sound is on.
        playSoundsButton.IconSprite = AudioManager.Instance.MutedByUser ? playSoundsOff : playSoundsOn;
        playMusicButton.IconSprite = AudioManager.Instance.MutedByUser || AudioManager.Instance.MutedAmbience ? playMusicOff : playMusicOn;
        playMusicButton.interactable = AudioManager.Instance.MutedByUser == false;

        // The recording-social button is hidden on every refresh whatever the state. The recording
        // group as a whole shows only when RecordingSupport is set, and when hidden it is left out
        // of layout.
        everyplayButton.disabledAndHidden = true;
        recordingGroup.SetVisibleAndInteractable(CollusionManager.Instance.RecordingSupport, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);

        // Sign-in controls appear only when GooglePlayServiceSupport is set. The login button
        // label switches between the logout and login keys according to the current sign-in state.
        loginGroup.SetVisibleAndInteractable(Yodo1Manager.Instance.GooglePlayServiceSupport, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        if (Yodo1Manager.Instance.UserIsSignedIn())
        {
            loginButton.RentenorText.LocalizationID = "google_logout_button";
        }
        else
        {
            loginButton.RentenorText.LocalizationID = "google_login_button";
        }
        // Sync is offered only when cloud saving is supported and the user is signed in; in every
        // other case it is hidden.
        if (Yodo1Manager.Instance.SaveGameToCloudSupport)
        {
            syncButton.disabledAndHidden = !Yodo1Manager.Instance.UserIsSignedIn();
        }
        else
        {
            syncButton.disabledAndHidden = true;
        }
        // The intro group is visible only while the user is signed out.
        loginIntroGroup.SetVisibleAndInteractable(!Yodo1Manager.Instance.UserIsSignedIn(), DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
    }

    public void RestorePurchases()
    {
        GameAnalytics.NewDesignEvent("ButtonClicked:Options:RestorePurchases");
        CollusionManager.Instance.RestorePurchases();
    }

    public void OpenLeaderboards()
    {
        GameAnalytics.NewDesignEvent("ButtonClicked:Options:Leaderboards");
        CollusionManager.Instance.ShowLeaderboards(null);
    }

    public void OpenEveryplay()
    {
        GameAnalytics.NewDesignEvent("ButtonClicked:Options:Everyplay");
        RecordingManager.OpenRecordingSocialNetwork();
    }

    /// <summary>
    /// Cycles quality Fast → Normal → Extra → Fast, starting from the displayed setting. For
    /// example, a saved AutoDetermine with the live level at Normal moves to Extra. The new level
    /// is applied to QualityManager at once and then saved as an explicit choice, which replaces
    /// AutoDetermine.
    /// </summary>
    public void ToggleQuality()
    {
        switch (GetActiveQualitySetting())
        {
            case QualityOptionSetting.Fast:
                GameAnalytics.NewDesignEvent("ButtonClicked:Options:SetQuality:Normal");
                QualityManager.Instance.SetQualityLevel(RentenorDungeon.QualityLevel.Normal);
                SaveManager.Instance.SetQualitySetting(QualityOptionSetting.Normal);
                break;
            case QualityOptionSetting.Normal:
                GameAnalytics.NewDesignEvent("ButtonClicked:Options:SetQuality:Extra");
                QualityManager.Instance.SetQualityLevel(RentenorDungeon.QualityLevel.Extra);
                SaveManager.Instance.SetQualitySetting(QualityOptionSetting.Extra);
                break;
            case QualityOptionSetting.Extra:
                GameAnalytics.NewDesignEvent("ButtonClicked:Options:SetQuality:Fast");
                QualityManager.Instance.SetQualityLevel(RentenorDungeon.QualityLevel.Fast);
                SaveManager.Instance.SetQualitySetting(QualityOptionSetting.Fast);
                break;
        }
        Refresh();
    }

    public void ToggleRecording()
    {
        RecordingManager.SetShouldRecordScreen(!RecordingManager.EnabledRecording);
        // The state is read after the toggle, so the event records the new value.
        GameAnalytics.NewDesignEvent("ButtonClicked:Options:SetRecording:" + RecordingManager.EnabledRecording);
        Refresh();
    }

    public void ToggleMuteSounds()
    {
        // The mute state is read back from AudioManager into the saved options and written out
        // with ResaveOptions. This way the persisted value is whatever AudioManager reports after
        // the toggle.
        AudioManager.Instance.SetMutedByUser(!AudioManager.Instance.MutedByUser);
        SaveManager.Instance.optionSettings.mutedSounds = AudioManager.Instance.MutedByUser;
        SaveManager.Instance.ResaveOptions();
        GameAnalytics.NewDesignEvent("ButtonClicked:Options:SetMuted:" + AudioManager.Instance.MutedByUser);
        Refresh();
    }

    public void ToggleMuteMusic()
    {
        // Music follows the same read-back-and-resave order as sounds, but uses the ambience mute
        // flag.
        AudioManager.Instance.SetMutedAmbience(!AudioManager.Instance.MutedAmbience);
        SaveManager.Instance.optionSettings.mutedMusic = AudioManager.Instance.MutedAmbience;
        SaveManager.Instance.ResaveOptions();
        GameAnalytics.NewDesignEvent("ButtonClicked:Options:SetMusicMuted:" + AudioManager.Instance.MutedAmbience);
        Refresh();
    }

    public void ToggleCheat()
    {
        InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.Cheat);
    }

    public void CloseButtonClicked()
    {
        InterfaceManager.Instance.TransitionBackToPreviousScreen();
    }

    public void PlayMovieClick()
    {
        PlayMovieManager.Instance.PlayOpenningMovie();
    }

    public void CreditsButtonClicked()
    {
        InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.Credits);
        Yodo1Manager.Instance.DebugPoint("CreditsButtonClicked");
    }

    /// <summary>
    /// When signed in, this asks for confirmation, then starts a sync, and logout begins inside the
    /// sync callback. The sync result is only logged, so logout goes ahead whatever that result is.
    /// When signed out, it logs in directly and shows a failure toast only if the attempt neither
    /// succeeded nor was cancelled.
    /// </summary>
    public void UserLoginOrLogout()
    {
        if (Yodo1Manager.Instance.UserIsSignedIn())
        {
            InterfaceManager.Instance.ShowConfirmDialog(InterfaceManager.Instance.GetLocalizedString("google_logout_text", false), () =>
            {
                InterfaceManager.Instance.ShowWaiting(true);
                
                SaveManager.Instance.SyncData((SyncResult result) =>
                {
                    Debug.Log("Data sync " + result);
                    Yodo1Manager.Instance.UserLogout((bool isSignedIn, bool isCancel) =>
                    {
                        Refresh();
                        InterfaceManager.Instance.ShowWaiting(false);
                        return;
                    });
                }, true, false);

                // The dialog is hidden right after SyncData is started, without waiting for its
                // callback; the waiting indicator covers the rest.
                InterfaceManager.Instance.HideDialog(false);
            }, null,
            InterfaceManager.Instance.GetLocalizedString("google_logout_button", false),
            InterfaceManager.Instance.GetLocalizedString("google_cancel_button", false));
        }
        else
        {
            // The waiting indicator stays up until the login callback has run Refresh and then
            // clears it.
            InterfaceManager.Instance.ShowWaiting(true);

            Yodo1Manager.Instance.UserLogin((bool isSignedIn, bool isCancel) =>
            {
                if (!isSignedIn && !isCancel)
                {
                    Yodo1Manager.Instance.ShowToast(InterfaceManager.Instance.GetLocalizedString("google_login_failure", false));
                }

                Refresh();
                InterfaceManager.Instance.ShowWaiting(false);
            });    
        }
    }
        

    public void UserSyncData()
    {
        InterfaceManager.Instance.ShowConfirmDialog(InterfaceManager.Instance.GetLocalizedString("sync_confirm_text", false), () =>
        {
            InterfaceManager.Instance.ShowWaiting(true);

            SaveManager.Instance.SyncData((SyncResult result) =>
            {
                // SaveComplete shows a success toast, the three failure results show a failure
                // toast, and any other result shows none.
                switch (result)
                {
                    case SyncResult.LoadComplete:
                        return;
                    case SyncResult.SaveComplete:
                        Yodo1Manager.Instance.ShowToast(InterfaceManager.Instance.GetLocalizedString("sync_complete_text", false));
                        break;
                    case SyncResult.LoadFailed:
                    case SyncResult.SaveFailed:
                    case SyncResult.Timeout:
                        Yodo1Manager.Instance.ShowToast(InterfaceManager.Instance.GetLocalizedString("sync_failure_text", false));
                        break;
                    default:
                        break;
                }

                InterfaceManager.Instance.ShowWaiting(false);
            }, true, true);

            InterfaceManager.Instance.HideDialog(false);
        }, null, null, null);
    }

    public void ShowHelp()
    {
        InterfaceManager.Instance.TransitionToTip("help_button", "help_content");
    }

    /// <summary>
    /// Escape acts like the close button and returns to the previous screen.
    /// </summary>
    public override void HandleEscape()
    {
        CloseButtonClicked();
    }
}
