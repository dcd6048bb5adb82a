/*
 * Shows the score screen after a run: it saves the previous run's hero and total score as a
 * highscore, fills the score texts and spawns a pooled copy of that hero as a display dummy under
 * playerPosition. PrepareToEnter does the saving and spawning and must run before Enter. Enter's
 * end-of-frame callback then poses that hero and decides which of the ticket-ad button and
 * leaderboard group are shown. After the exit transition the dummy goes back to the pool.
 */
using UnityEngine;
using System.Linq;
using GameAnalyticsSDK;

public class HighscoreInterfaceScreen : InterfaceScreen
{
    [SerializeField, Header("References")]
    private RentenorText scoreText;
    [SerializeField]
    private RentenorText rentenorScoreText;
    [SerializeField]
    private RentenorText rentenorScoreLabel;
    [SerializeField]
    private RentenorText rentenorScoreTip;
    [SerializeField]
    private Transform playerPosition;
    [SerializeField]
    private ParticleSystem particles;
    [SerializeField]
    private CanvasGroup leaderboardGroup;
    [SerializeField]
    private RentenorButton ticketButton;
    /// <summary>
    /// Hero spawned by PrepareToEnter. It is read in Enter's deferred callback and released after
    /// exit, so it is null between visits.
    /// </summary>
    private Player lastPlayer;

    private void Start()
    {
        // Clears whatever sits under the display anchor when the scene starts.
        playerPosition.DestroyChildren();
    }

    public override void PrepareToEnter(InterfaceScreen previousScreen)
    {
        // Outside play mode only the layer is set, with no saving, score text or spawning.
        if (!Application.isPlaying)
        {
            playerPosition.SetLayerRecursively(LayerMask.NameToLayer("UI"));
            return;
        }
        Player latestPlayer = PlayerManager.Instance.PreviousPlayerPrefab;
        int latestScore = PlayerManager.Instance.GetTotalScoreForAllTypes();
        SaveManager.Instance.SaveHighscore(latestPlayer, latestScore);
        int totalRentenorScore = SaveManager.Instance.GetRentenorScore();
        scoreText.UnlocalizedTitle = "" + latestScore;
        rentenorScoreText.UnlocalizedTitle = "" + totalRentenorScore;
        rentenorScoreLabel.ReplaceNumber100 = InterfaceManager.Instance.GetLocalizedString("rentenor_score");
        // Random.Range with int bounds excludes the upper bound, so the tip ID is
        // rentenor_score_tip1 or rentenor_score_tip2.
        rentenorScoreTip.LocalizationID = "rentenor_score_tip" + UnityEngine.Random.Range(1, 3);
        // Any hero still under the anchor is returned to the pool before a new one is spawned, so
        // heroes from earlier visits don't pile up.
        playerPosition.GetComponentsInChildren<PoolableObject>()
            .ForEach(x => x.BecomePoolableAndDisableComponents());
        lastPlayer = ResourcesManager.InstantiatePoolable<Player>(latestPlayer, playerPosition, true, true, true, "UI");
        lastPlayer.isDummy = true;
        InterfaceSoundsList.Instance.newHeroHighscore.Play();
    }

    public override void Enter()
    {
        base.Enter();
        // The setup is deferred to the end of the frame, after base.Enter has activated the
        // screen. It needs lastPlayer from PrepareToEnter.
        CoAnimator.CallbackAtEndOfFrame(()=>
        {
            particles.Play();
            // Matches a child whose name is artcontainer when lowercased with spaces removed, so
            // both "Art Container" and "ArtContainer" qualify. Its local transform is reset to
            // identity.
            Transform artContainer = lastPlayer.transform.GetChildren().Where(x => x.name.ToLower().Replace(" ", "") == "artcontainer").FirstOrDefault();
            if (artContainer != null)
            {
                artContainer.localPosition = Vector3.zero;
                artContainer.localRotation = Quaternion.identity;
                artContainer.localScale = Vector3.one;
            }
            lastPlayer.transform.localRotation = Quaternion.identity;
            lastPlayer.SetLayerRecursively(LayerMask.NameToLayer("UI"));
            lastPlayer.GetComponent<Animator>().SetTrigger("pool");
            bool isTicketInterstitialAdLoaded = Yodo1Manager.Instance.IsTicketInterstitialAdLoaded();
            // The ticket button is hidden when no ad is loaded. ShowTicketAd hides it again after
            // showing the ad, so it is offered once per visit.
            ticketButton.disabledAndHidden = !isTicketInterstitialAdLoaded;
            if (isTicketInterstitialAdLoaded)
            {
                Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventShowTicketAd, "Highscore");
                TwinkleButton twinkle = ticketButton.GetComponent<TwinkleButton>();
                if (twinkle)
                {
                    twinkle.StartTwinkle();
                }
            }
            // The leaderboard group is shown only when LeaderboardSupport is set.
            leaderboardGroup.SetVisibleAndInteractable(Yodo1Manager.Instance.LeaderboardSupport, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        });
    }

    protected override void AfterExitTransitionCompleted()
    {
        if (!Application.isPlaying)
        {
            playerPosition.SetLayerRecursively(LayerMask.NameToLayer("Inactive Room"));
            playerPosition.GetComponentsInChildren<PoolableObject>()
                .ForEach(x => x.BecomePoolableAndDisableComponents());
            return;
        }
        // Returns the display hero to the pool. The null check stops a second exit from touching a
        // released hero.
        if (lastPlayer)
        {
            lastPlayer.BecomePoolableAndDisableComponents();
            lastPlayer = null;
        }
    }

    public void ShareButtonClicked()
    {
        GameAnalytics.NewDesignEvent("ButtonClicked:HighscoreScreen:Share");
        InterfaceManager.Instance.OpenShareDeathOverlay();
    }

    public void ContinueButtonClicked()
    {
        GameAnalytics.NewDesignEvent("ButtonClicked:HighscoreScreen:Continue");
        InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.GameOverActions);
    }

    public void LeaderboardButtonClicked()
    {
        GameAnalytics.NewDesignEvent("ButtonClicked:HighscoreScreen:Leaderboards");
        CollusionManager.Instance.ShowLeaderboards(PlayerManager.Instance.PreviousPlayerPrefab);
    }

    public void ShowTicketAd()
    {
        Yodo1Manager.Instance.ShowTicketInterstitialAd();
        ticketButton.disabledAndHidden = true;
    }

    public override void HandleEscape()
    {
        // Back acts like Continue.
        ContinueButtonClicked();
    }
}
