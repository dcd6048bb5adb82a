/*
 * Lists one toggle button per language known to the interface manager, each label in the font of
 * its own language, and switches the current language when one is clicked. The buttons are rebuilt
 * on every Enter and destroyed after exit, so nothing is kept between visits.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class LanguageSelectInterfaceScreen : InterfaceScreen
{
    [SerializeField]
    private TogglableRentenorButtonContainer buttonContainer;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Enter()
    {
        base.Enter();

        Setup();

    }
    private void Setup()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        // Old buttons are removed first so that entering again doesn't duplicate the list.
        buttonContainer.DestroyChildren();
        InterfaceManager.Instance.LanguageNames.ForEach(languageTranslation =>
        {
            TogglableRentenorButton button = new GameObject(languageTranslation.Key + " button", typeof(TogglableRentenorButton))
                    .GetComponent<TogglableRentenorButton>();
            button.rectTransform.AttachTo(buttonContainer, true, true, false);
            button.UnlocalizedTitle = languageTranslation.Value;
            button.IconSprite = null;
            button.layoutElement.preferredHeight = 40;
            // The font is chosen by the button's own language, not by the current one.
            button.RentenorText.OverrideFontAsset = InterfaceManager.Instance.GetLocalizedFont(languageTranslation.Key);
            button.onClick.AddListener(() => { GameAnalytics.NewDesignEvent("ButtonClicked:Languages:" + languageTranslation.Key); LanguageButtonClicked(languageTranslation.Key, button); });
            // The current language's button is clicked 0.1 seconds later to mark it selected.
            // LanguageButtonClicked only assigns a language that differs, so this call only
            // updates the selection.
            if (languageTranslation.Key == InterfaceManager.Instance.CurrentLanguage)
            {
                CoAnimator.Callback(() => { LanguageButtonClicked(languageTranslation.Key, button); }, 0.1f);
            }
        });
    }

    protected override void AfterExitTransitionCompleted()
    {
        base.AfterExitTransitionCompleted();
        if (Application.isPlaying)
        {
            buttonContainer.DestroyChildren();
        }
    }
    private void LanguageButtonClicked(SystemLanguage language, TogglableRentenorButton button)
    {
        if (InterfaceManager.Instance.CurrentLanguage != language)
        {
            InterfaceManager.Instance.CurrentLanguage = language;
        }
        buttonContainer.SetSelected(button);
    }

    public void CloseButtonClicked()
    {
        InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.Options);
    }

    /// <summary>
    /// Back returns to the Options screen.
    /// </summary>
    public override void HandleEscape()
    {
        CloseButtonClicked();
    }
}
