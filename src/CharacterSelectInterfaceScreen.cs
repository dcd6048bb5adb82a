/*
 * Runs the hero selection screen. Each hero is a pooled dummy instance placed in one horizontal
 * line inside a dungeon cutout, and the whole line slides so that the chosen hero sits at the
 * container origin. EnterTransition builds the instances, RefreshPlayers groups and places them,
 * and ScrollToPlayer moves the line with a lerp, selects a hero and then starts its showcase.
 * Update turns drags, taps and the horizontal axis into scrolling with momentum, and snaps the
 * line back to the nearest hero once the momentum settles. Delayed callbacks share the flags
 * needsRealigning, scrollingToPlayer and showingOffPlayer; each callback checks them first, so
 * work that was scheduled for a hero the user has since scrolled away from does nothing. Side
 * overlays handle special purchase packages, costume rows and purchases made with money, and each
 * one reports back through an event subscription that it removes after one result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectInterfaceScreen : InterfaceScreen
{
    /// <summary>
    /// Local x spacing between neighbouring heroes in the line; PlacePlayer adds it after each
    /// hero, so with 1.5 the third hero sits at x = 3.0.
    /// </summary>
    [SerializeField]
    [Header("Settings")]
    private float charactersCloseDistance = 1.5f;
    /// <summary>
    /// Scale that SelectPlayer lerps a hero back to when it stops being the selected one.
    /// </summary>
    [SerializeField]
    private float characterSmallScale = 1f;
    /// <summary>
    /// Scale that SelectPlayer lerps the newly selected hero up to. DisplaySelectedPlayer later
    /// lerps it back to Vector3.one for the showcase.
    /// </summary>
    [SerializeField]
    private float characterLargeScale = 3f;
    /// <summary>
    /// Used twice: first as the callback delay in DisplaySelectedPlayer and then as the first wait
    /// inside DoPlayerActions, so the first action comes about twice this long after the display
    /// starts.
    /// </summary>
    [SerializeField]
    private float selectedInitialWait = 0.5f;
    /// <summary>
    /// Pause in DoPlayerActions after the hero turns toward the next direction, before the next
    /// action begins.
    /// </summary>
    [SerializeField]
    private float selectedAttackWait = 0.5f;
    /// <summary>
    /// Default pause after each showcase action; a hero's turnWaitTimeOverride replaces it when
    /// that value is above -1.
    /// </summary>
    [SerializeField]
    private float selectedTurnWait = 1f;
    /// <summary>
    /// Turns a frame's horizontal drag delta in pixels into freeHorizontalMovement; a 40 px drag
    /// with 0.25 gives a speed of 10.
    /// </summary>
    [SerializeField]
    private float scrollStrength = 0.25f;

    [Header("Prefabs")]
    [SerializeField]
    private Player randomCharacterPrefab;
    [SerializeField]
    private Player offerwallCharacterPrefab;

    [Header("Character UI")]
    [SerializeField]
    private RentenorText characterName;
    [SerializeField]
    private RentenorText characterDescription;
    [SerializeField]
    private Image[] hearts;
    [SerializeField]
    private Image[] swords;
    [SerializeField]
    private CanvasGroup lockGroup;
    /// <summary>
    /// Only its pointerDown state is read. It tells Update whether the current touch is held over
    /// the scroll area.
    /// </summary>
    [SerializeField]
    private PointerHelper scrollPointerHelper;
    [SerializeField]
    private RentenorText normalHighscore;
    [SerializeField]
    private CanvasGroup containerCanvasGroup;
    [SerializeField]
    private Sprite selectHeroIcon;
    [SerializeField]
    private Sprite packageIcon;
    [SerializeField]
    private Sprite offerwallIcon;
    [SerializeField]
    private RentenorText newHeroText;
    [SerializeField]
    private TwinkleButton playButton;

    [Header("Special Overlay")]
    [SerializeField]
    private RentenorText specialTitle;
    [SerializeField]
    private RentenorText specialDescription;
    [SerializeField]
    private RentenorText specialBonusDesc;
    [SerializeField]
    private SpawnPrefabOnStart specialSpawner;
    [SerializeField]
    private GameObject specialSaleObject;
    [SerializeField]
    private RentenorText specialBonusAmount;
    [SerializeField]
    private CanvasGroup specialBonusGroup;
    [SerializeField]
    private CanvasGroup specialGroup;
    [SerializeField]
    private RentenorButton specialButton;

    [Header("Costumes Overlay")]
    [SerializeField]
    private CostumeSelectRow costumeSelectRowPrefab;
    [SerializeField]
    private CanvasGroup costumeOverlayGroup;
    [SerializeField]
    private Transform costumesRowContainer;

    [Header("Character Objects")]
    [SerializeField]
    private DungeonCutout dungeonCutout;

    [Header("Animation UI")]
    [SerializeField]
    private RectTransform bottomContainer;
    [SerializeField]
    private RentenorButton selectCharacterButton;
    [SerializeField]
    private RentenorButton buyCharacterButton;
    [SerializeField]
    private RentenorButton selectCharacterCostumeButton;
    [SerializeField]
    private CanvasGroup buttonGroup;
    [SerializeField]
    private ParticleSystem purchaseParticles;

    [Header("Levels and Experience")]
    [SerializeField]
    private RentenorText levelText;
    [SerializeField]
    private RentenorText costumeText;
    [SerializeField]
    private ProgressBar experienceBar;
    [SerializeField]
    private CanvasGroup experienceBarGroup;
    [SerializeField]
    private RentenorText experienceText;
    [SerializeField]
    private CanvasGroup experienceTextGroup;
    [SerializeField]
    private Image experienceBarProgressImage;

    /// <summary>
    /// Rows built by OpenCostumes. Each one has SelectCostume subscribed, and DestroyCostumes
    /// removes that subscription before the rows are destroyed.
    /// </summary>
    private List<CostumeSelectRow> costumeSelectRows = new List<CostumeSelectRow>();

    /// <summary>
    /// Momentum of the line. A positive value moves the container toward negative x, which brings
    /// later heroes to the centre. Update decays it each frame and a snap-to-hero can follow once
    /// it drops under 0.3.
    /// </summary>
    private float freeHorizontalMovement;
    private Player randomCharacter;
    private Player offerwallCharacter;
    /// <summary>
    /// On-screen anchored position of the bottom panel. It is captured in Awake before base.Awake
    /// runs, and AnimateTransition uses it as the target when the panel slides in.
    /// </summary>
    private Vector3 containerStartPos;
    private string startingPlayerID;

    /// <summary>
    /// Hero id order from the save data. SortPlayers places listed heroes by their index in this
    /// list.
    /// </summary>
    private List<string> specialSorted = new List<string>();

    /// <summary>
    /// Every instance built on entry, including the random and offerwall entries.
    /// GetPlayerAtPosition searches this list, not the ordered line.
    /// </summary>
    private List<Player> allPlayers = new List<Player>();
    /// <summary>
    /// Heroes in on-screen order, rebuilt by RefreshPlayers. Index lookups for stepping, spreading
    /// and bounds all use it.
    /// </summary>
    private List<Player> currentLineOfPlayers = new List<Player>();
    /// <summary>
    /// Each hero's local slot in the container. Centring a hero means moving the container to the
    /// negative of that slot.
    /// </summary>
    private Dictionary<Player, Vector3> originalPlayerLocations = new Dictionary<Player, Vector3>();

    /// <summary>
    /// Set by StopDisplayingPlayer and cleared by ScrollToPlayer. While it is true, Update snaps to
    /// the nearest hero once momentum is low. Pending callbacks also abort when it is set.
    /// </summary>
    private bool needsRealigning;
    /// <summary>
    /// True during the 0.3 s container lerp started by ScrollToPlayer. Update ignores all input
    /// while it is set.
    /// </summary>
    private bool scrollingToPlayer;
    /// <summary>
    /// True from DisplaySelectedPlayer until StopDisplayingPlayer; it keeps the DoPlayerActions
    /// loop running and gates its enemy callbacks.
    /// </summary>
    private bool showingOffPlayer;

    /// <summary>
    /// Tint for heroes that are locked but can be purchased or are in the vending machine; heroes
    /// that are fully unavailable are tinted black.
    /// </summary>
    private Color greyColor = new Color(0.25f, 0.25f, 0.25f);

    private Player playerBeingDisplayed;
    /// <summary>
    /// True only while a touch has been held over the scroll area since an earlier frame. Update
    /// uses it to tell a real tap or drag from a touch that began somewhere else.
    /// </summary>
    private bool lastTapWasValid;

    public Player SelectedPlayer
    {
        get;

        private set;
    }

    /// <summary>
    /// One-shot override for the hero to centre on the next animated entry. When it is null the
    /// saved current hero is used, and ExitTransition clears it.
    /// </summary>
    public string TemporaryStartCharacterID
    {
        get;

        set;
    }

    /// <summary>
    /// The panel's anchored position is read before base.Awake so the stored start position is the
    /// one set in the scene. The special purchase overlay starts hidden.
    /// </summary>
    protected override void Awake()
    {
        this.containerStartPos = this.bottomContainer.anchoredPosition3D;

        base.Awake();

        DalritoHelper.SetVisibleAndInteractable(this.specialGroup, false); // hide special
        this.specialSaleObject.SetActive(false);
        this.specialSorted = Singleton<SaveManager>.Instance.SpecialHeroOrder();
    }

    /// <summary>
    /// Animated entry builds the whole line. Instant entry only calls the base class and creates no
    /// hero instances.
    /// </summary>
    protected override void EnterTransition(bool instant)
    {
        if (instant)
        {
            base.EnterTransition(instant);
            return;
        }

        // Cleared so that SelectPlayer's early return for an unchanged hero cannot block the first
        // selection, and so no stale previous hero is shrunk.
        this.SelectedPlayer = null;

        List<Player> allPlayerPrefabs = ResourcesManager.GetAllPlayers();

        // Inserting at index 0 puts random first, then offerwall ahead of it when that is added.
        // Final line order still comes from RefreshPlayers.
        allPlayerPrefabs.Insert(0, this.randomCharacterPrefab);
        if (!TutorialManager.IsTutorialInProgress && Yodo1Manager.Instance.IsOfferwallReady())
        {
            allPlayerPrefabs.Insert(0, this.offerwallCharacterPrefab);
        }

        foreach (Player prefab in allPlayerPrefabs)
        {
            // Instances come from the pool; ExitTransition hands them back with
            // BecomePoolableAndDisableComponents.
            Player instance = ResourcesManager.InstantiatePoolable<Player>(prefab, null, true, true, true, "Character Select");

            instance.transform.parent = this.dungeonCutout.playerContainer;
            // Showcase copies must survive the enemies that DungeonCutout activates, so death and
            // the invincibility flash are turned off. Animators stay off until a hero is selected.
            instance.isDummy = true;
            instance.health.canDie = false;
            instance.health.showInvincibleFrames = false;
            instance.health.SetDummyInvincible();
            instance.animator.enabled = false;

            allPlayers.Add(instance);
            Singleton<CollusionManager>.Instance.GetPurchaseText(instance);

            // Refreshes the unlock progress so that GetAmountRemaining, used in SelectPlayer's
            // quest description, is current.
            if (instance.CustomHeroUnlock != null)
            {
                instance.CustomHeroUnlock.RefreshUnlock();
            }

            // random
            if (instance.id == this.randomCharacterPrefab.id)
            {
                this.randomCharacter = instance;
            }
            else if (instance.id == this.offerwallCharacterPrefab.id)
            {
                this.offerwallCharacter = instance;
            }
        }

        Singleton<AmbientEffectsManager>.Instance.SetDefaultTheme();

        this.dungeonCutout.Enter();
        CameraManager.instance.EnterCharacterSelectMode(this);
        // Must run before the starting hero is chosen, because ScrollToPlayer reads
        // originalPlayerLocations, which RefreshPlayers fills.
        this.RefreshPlayers();
        string currentHeroId = Singleton<SaveManager>.Instance.CurrentCharacterID;
        Player startingPlayer = null;

        if (TutorialManager.IsTutorialInProgress)
        {
    // During the tutorial the archer is forced as the start. First throws if no instance has the
    // archer id.
    startingPlayer = this.allPlayers.Where(x => x.id == Singleton<TutorialManager>.Instance.ArcherId).First();
        }
        else
        {
            // Fallback chain: the temporary override, then the saved hero, then the random entry
            // when no instance matches that id.
            string id = this.TemporaryStartCharacterID ?? currentHeroId;
            startingPlayer = this.allPlayers.Where(x => x.id == id).FirstOrDefault();
            if (startingPlayer == null)
            {
                startingPlayer = this.randomCharacter; // random
            }
        }

        startingPlayer.animator.enabled = true;

        // SelectPlayer runs first so the panel is filled at once. The SelectPlayer call inside
        // ScrollToPlayer then returns early because the hero is unchanged.
        this.SelectPlayer(startingPlayer);

        this.ScrollToPlayer(this.SelectedPlayer);
        Singleton<InterfaceSoundsList>.Instance.heroSelectBackgroundAmbience.Play();
        // Slides the bottom panel in over 0.5 s and calls EnterTransitionCompleted when the slide
        // ends.
        this.AnimateTransition(true, instant);


        Singleton<InterfaceManager>.Instance.HeroShareRoom.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the one-shot start override, slides the panel out, closes any special overlay and
    /// returns every hero instance to the pool.
    /// </summary>
    protected override void ExitTransition(bool instant)
    {
        this.TemporaryStartCharacterID = null;

        this.AnimateTransition(false, instant);
        this.CloseSpecialOverlay();
        this.allPlayers.ForEach(x =>
        {
            x.BecomePoolableAndDisableComponents();
        });
        this.allPlayers.Clear();
    }

    protected override void AfterEnterTransitionCompleted()
    {
        base.AfterEnterTransitionCompleted();

        // The level director is reset only after the entry animation has finished.
        Singleton<LevelDirector>.Instance.Reset(false);
    }

    protected override void AfterExitTransitionCompleted()
    {
        base.AfterExitTransitionCompleted();

        // SelectPlayer sets this for every hero that gets highlighted, so it is cleared when the
        // screen has fully closed.
        Singleton<PlayerManager>.Instance.TemporarySelectedPlayer = null;
        CameraManager.instance.ExitCharacterSelectMode();
        this.dungeonCutout.Exit();
    }

    /// <summary>
    /// Sorts every instance into one group, sorts each group, and places the groups one after
    /// another along x. Line order is specials, unlocked, locked, unlockable, secrets, unfinished.
    /// </summary>
    private void RefreshPlayers()
    {
        this.currentLineOfPlayers.Clear();

        this.allPlayers.ForEach(x =>
        {
            x.RefreshMeshAnimators();
        });

        // Running x slot that PlacePlayer advances by charactersCloseDistance for each hero
        // placed, across all groups.
        float position = 0f;

        List<Player> specials;
        List<Player> unlocked;
        List<Player> unfinish;
        List<Player> locked;
        List<Player> secrets;
        List<Player> unlockable;

        // In the tutorial only the archer and the knight are in the unlocked group. Everyone else
        // is placed after them as secrets, and the other groups stay empty.
        if (TutorialManager.IsTutorialInProgress)
        {
            unlocked = this.allPlayers.Where(x => x.id == Singleton<TutorialManager>.Instance.ArcherId ||
                x.id == Singleton<TutorialManager>.Instance.KnightId).ToList();
            locked = new List<Player>();
            specials = new List<Player>();
            unlockable = new List<Player>();
            secrets = this.allPlayers.Where(x => x.id != Singleton<TutorialManager>.Instance.ArcherId &&
                x.id != Singleton<TutorialManager>.Instance.KnightId).ToList();
            unfinish = new List<Player>();
        }
        else
        {
            specials = new List<Player>();
            unlocked = new List<Player>();
            locked = new List<Player>();
            unlockable = new List<Player>();
            secrets = new List<Player>();

            unfinish = new List<Player>();
            // Checks run in order and the first match wins: a "_" name prefix, then unlocked, then
            // unfinished, then purchasable or in the vending machine (special-package heroes go to
            // specials), then secret, and unlockable otherwise.
            this.allPlayers.ForEach(delegate (Player x)
            {
                if (x.name.StartsWith("_"))
                {
                    specials.Add(x);
                }
                else if (Singleton<SaveManager>.Instance.IsHeroUnlocked(x))
                {
                    unlocked.Add (x);
                }
                else if (x.gameObject.GetComponent<GridObject>().unfinished)
                {
                unfinish.Add (x);
                }
                else if (x.availableInVendingMachine || x.availableForPurchase)
                {
                    if (Singleton<SaveManager>.Instance.IsSpecialHero(x.id))
                    {
                        specials.Add (x);
                    }
                    else
                    {
                    locked.Add (x);
                }
                }
                else if(x.isSecretUnlockable){
                secrets.Add(x);
            } else{
                unlockable.Add(x);
            }
        });
        }

        // Each group uses the same comparer, so the order inside every group follows the same
        // rules.
        specials.Sort(this.SortPlayers);
        foreach (Player player in specials)
        {
            this.PlacePlayer(player, ref position);
        }

        // winner: guys you've unlocked, in alphabetical order.
        unlocked.Sort(this.SortPlayers);
        foreach (Player player in unlocked)
        {
            this.PlacePlayer(player, ref position);
        }

        locked.Sort(this.SortPlayers);
        foreach (Player player in locked)
        {
            this.PlacePlayer(player, ref position);
        }

        unlockable.Sort(this.SortPlayers);
        foreach (Player player in unlockable)
        {
            this.PlacePlayer(player, ref position);
        }

        secrets.Sort(this.SortPlayers);
        foreach (Player player in secrets)
        {
            this.PlacePlayer(player, ref position);
        }

        unfinish.Sort(this.SortPlayers);
        foreach (Player player in unfinish)
        {
            this.PlacePlayer(player, ref position);
        }

    }

    /// <summary>
    /// Resets each hero to a fixed pose facing the camera, rotated 180 degrees on y at unit scale,
    /// then tints it. Its slot is recorded before the running position moves on.
    /// </summary>
    private void PlacePlayer(Player player, ref float position)
    {
        player.transform.parent = this.dungeonCutout.playerContainer;
        player.facingDirection = IntVector2.down;
        player.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        player.transform.localScale = Vector3.one;

        this.SetPlayerMaterial(player);
        player.transform.localPosition = new Vector3(position, 0f, 0f);

        // The indexer overwrites an existing entry, so placing the same hero again on a later
        // refresh just updates its slot.
        this.originalPlayerLocations[player] = player.transform.localPosition;
        position += this.charactersCloseDistance;
        this.currentLineOfPlayers.Add(player);
    }

    private int SortSectretivePlayers(Player player, Player other)
    {
        if (player.isSecretUnlockable  && !other.isSecretUnlockable)
        {
            return 1;
        }
        else if (other.isSecretUnlockable && !player.isSecretUnlockable)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Comparer for List.Sort. Equal ids return 0 and "_" names come first. Next, if either hero is
    /// in specialSorted, the two indices are subtracted; otherwise the localized names are
    /// compared.
    /// </summary>
    private int SortPlayers(Player player, Player other)
    {
        if (player.id == other.id)
        {
            return 0;
        }
        else if (player.name.StartsWith("_"))
        {
            return -1;
        }
        else if (other.name.StartsWith("_"))
        {
            return 1;
        }
        else
        {
            // IndexOf returns -1 for an unlisted id. With A unlisted and B at index 0 the result
            // is -1, so A sorts first. With A at 2 and B at 0 the result is 2, so B sorts first.
            int playerSpecialIndex = this.specialSorted.IndexOf(player.id);
            int otherSpecialIndex = this.specialSorted.IndexOf(other.id);

            if (playerSpecialIndex >= 0 || otherSpecialIndex >= 0)
            {
                return playerSpecialIndex - otherSpecialIndex;
            }
            else
            {
                string playerName = Singleton<InterfaceManager>.Instance.GetLocalizedString(player.localizationID);
                string otherName = Singleton<InterfaceManager>.Instance.GetLocalizedString(other.localizationID);
                return playerName.CompareTo(otherName);
            }
        }
    }

    /// <summary>
    /// Tints every MeshRenderer under the hero. Reading Renderer.material gives each renderer its
    /// own material instance, so shared materials are not changed.
    /// </summary>
    private void SetPlayerMaterial(Player player)
    {
        // The tutorial overrides the usual rules: the knight and the archer are white and all
        // others black, whatever their unlock state.
        if (TutorialManager.IsTutorialInProgress)
        {
            if (player.id == Singleton<TutorialManager>.Instance.KnightId || 
                player.id == Singleton<TutorialManager>.Instance.ArcherId )
            {
                foreach (MeshRenderer meshRenderer in player.GetComponentsInChildren<MeshRenderer>())
                {
                    meshRenderer.material.color = Color.white;
                }
            }
            else
            {
                foreach (MeshRenderer meshRenderer in player.GetComponentsInChildren<MeshRenderer>())
                {
                    meshRenderer.material.color = Color.black;
                }
            }
            return;
        }

        // A locked hero that can be purchased is shown white while it is selected. SelectPlayer
        // tints the previous hero again, which puts it back to grey.
        if (Singleton<SaveManager>.Instance.IsHeroUnlocked(player) || (player == this.SelectedPlayer && (player.availableForPurchase || player.availableInVendingMachine)))
        {
            foreach (MeshRenderer meshRenderer in player.GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.material.color = Color.white;
            }
        }
        else if (player.availableForPurchase || player.availableInVendingMachine)
        {
            foreach (MeshRenderer meshRenderer in player.GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.material.color = this.greyColor;
            }
        }
        else
        {
            foreach (MeshRenderer meshRenderer in player.GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.material.color = Color.black;
            }
        }
    }

    /// <summary>
    /// Steps one place from the hero nearest the centre. The index is clamped, so stepping past
    /// either end scrolls to the same end hero again.
    /// </summary>
    private void SelectNextPlayer(int direction)
    {
        this.freeHorizontalMovement = 0f;

        int nextIndex = this.currentLineOfPlayers.IndexOf(this.GetPlayerAtCurrentPosition()) + direction;
        // Example: with 12 heroes and the nearest at index 11, direction +1 gives 12, which is
        // clamped to 11.
        Player nextPlayer = this.currentLineOfPlayers[Mathf.Clamp(nextIndex, 0, this.currentLineOfPlayers.Count - 1)];
        this.ScrollToPlayer(nextPlayer);
    }

    /// <summary>
    /// Reads input only when no scroll lerp is running, applies momentum, then snaps to the nearest
    /// hero once things settle. Nothing runs while the screen is inactive.
    /// </summary>
    private void Update()
    {
        if (!this.Active)
        {
            return;
        }

        // Set on frames where input already chose a target or the pointer is held, so the snap at
        // the end of Update is skipped that frame.
        bool doNotDoOtherRealignment = false;

        if (!this.scrollingToPlayer)
        {
            TouchData touch = Singleton<TouchParser>.Instance.GetTouchData();

            if (touch != null)
            {
                // A tap is short (under 0.25s), slow (under 100) and started on the scroll area in
                // an earlier frame. If the line is still coasting either way above 0.125, the tap
                // only stops it; otherwise it steps one hero toward the tapped half of the screen.
                if (touch.TouchEnded && touch.Duration < 0.25f && touch.Velocity.magnitude < 100f && this.lastTapWasValid)
                {
                    // A tap while the line is still coasting faster than 0.125 only stops the
                    // coasting, and the later snap is allowed that frame.
                    if (Mathf.Abs(this.freeHorizontalMovement) > 0.125f)
                    {
                        this.freeHorizontalMovement = 0f;
                        doNotDoOtherRealignment = false;
                    }
                    else
                    {
                        doNotDoOtherRealignment = true;

                        // Taps on the left half of the screen step back one hero; taps on the
                        // right half step forward.
                        this.SelectNextPlayer(touch.Position.x < (Screen.width * 0.5f) ? -1 : 1);
                    }

                    this.lastTapWasValid = false;
                }
                else if (this.scrollPointerHelper.pointerDown)
                {
                    // On the first held frame there is no earlier position on the scroll area, so
                    // momentum is cleared instead of reading a delta.
                    if (!this.lastTapWasValid)
                    {
                        this.freeHorizontalMovement = 0f;
                    }
                    else if (touch.Velocity.magnitude >= 100f)
                    {
                        this.freeHorizontalMovement = -touch.DeltaPosition.x * this.scrollStrength;
                        this.StopDisplayingPlayer();
                    }

                    this.lastTapWasValid = true;
                    doNotDoOtherRealignment = true;
                }
                else
                {
                    // Touches that are neither a valid tap nor held over the scroll area reset the
                    // tap state, so a later release cannot count as a tap.
                    this.lastTapWasValid = false;
                }
            }
            else if (Input.GetAxisRaw("Horizontal") != 0f)
            {
                // Holding the axis asks for a step every frame, but each step starts a 0.3 s
                // scroll that blocks input, so the steps come at that pace.
                doNotDoOtherRealignment = true;
                this.SelectNextPlayer(Input.GetAxisRaw("Horizontal") < 0f ? -1 : 1);
            }
        }

        if (this.freeHorizontalMovement != 0f)
        {
            // Example: momentum 10 at 60 fps moves the container about 1.67 units in one frame;
            // past either end the quarter modifier cuts that to about 0.42.
            float slowdownModifier = 1f;
            // Pushing past the first or last hero of the line moves at a quarter of the speed.
            if ((this.freeHorizontalMovement > 0f && this.currentLineOfPlayers.Last() == this.SelectedPlayer) || (this.freeHorizontalMovement < 0f && this.currentLineOfPlayers.First() == this.SelectedPlayer))
            {
                slowdownModifier = 0.25f;
            }
            this.dungeonCutout.playerContainer.localPosition += new Vector3(-this.freeHorizontalMovement * 10f * Time.deltaTime * slowdownModifier, 0f, 0f);
            // The highlight follows the hero nearest the centre every frame. SelectPlayer returns
            // early when that hero is unchanged, so sounds and lerps do not repeat.
            this.SelectPlayer(this.GetPlayerAtCurrentPosition());

            // The container's world x is compared with the position that centres the first hero
            // (0) and the position that centres the last hero. Beyond that range the momentum
            // decays much faster.
            if (this.dungeonCutout.playerContainer.position.x >= 0f || this.dungeonCutout.playerContainer.position.x <= this.GetFurthestPlayerPosition().x)
            {
                this.freeHorizontalMovement *= 0.35f;
            }
            else
            {
                // Inside the range the momentum keeps 80% per frame, so a speed of 10 falls under
                // the 0.3 snap threshold after 16 frames.
                this.freeHorizontalMovement *= 0.8f;
            }
        }

        // The snap needs needsRealigning, which only StopDisplayingPlayer sets, so a line that was
        // never disturbed does not scroll again.
        if (Mathf.Abs(this.freeHorizontalMovement) < 0.3f && !doNotDoOtherRealignment && this.needsRealigning)
        {
            this.ScrollToPlayer(this.GetPlayerAtCurrentPosition());
        }
    }

    /// <summary>
    /// Centres the target hero with a 0.3 s container lerp. When the lerp ends it waits 0.15 s and
    /// selects again, then waits 0.25 s and starts the showcase. Each wait checks that no other
    /// scroll or realign has begun.
    /// </summary>
    private void ScrollToPlayer(Player targetPlayer)
    {
        if (targetPlayer == null)
    {
        // Logs an error and returns when the target is null, for example when the id lookup after
        // a purchase finds no hero; nothing moves.
        Debug.LogError("Attempting to scroll to null player? Maybe a purchase failed or something?");
        return;
    }

    Player playerToShow = targetPlayer;
    // In the tutorial any hero other than the knight or the archer is replaced by the archer.
    if (TutorialManager.IsTutorialInProgress &&
        playerToShow.id != Singleton<TutorialManager>.Instance.KnightId &&
        playerToShow.id != Singleton<TutorialManager>.Instance.ArcherId )
    {
        playerToShow = this.allPlayers.Where(x => x.id == Singleton<TutorialManager>.Instance.ArcherId).First();
    }

    // The current showcase must be torn down before the selection changes, because
    // StopDisplayingPlayer works on SelectedPlayer.
    this.StopDisplayingPlayer();

    this.scrollingToPlayer = true;
    this.freeHorizontalMovement = 0f;
    this.SelectPlayer(playerToShow);
    // StopDisplayingPlayer has just set this to true; clearing it here stops Update from snapping
    // in the middle of the scroll.
    needsRealigning = false;

    this.dungeonCutout.SetupDisplayEnvironment(playerToShow);
    // The target is the negated slot of the hero, so it ends up at the container's local origin.
    CoAnimator.SetCallbackAfter(CoAnimatorHelper.LerpPositionTo(this.dungeonCutout.playerContainer, -this.originalPlayerLocations[playerToShow], 0.3f), delegate
    {
        this.scrollingToPlayer = false;

        CoAnimator.Callback(delegate
        {
            // Scroll callbacks are not cancelled. Any later drag, tap or scroll sets one of these
            // flags, and that turns the stale callback into a no-op.
            if (!needsRealigning && !scrollingToPlayer)
            {
                this.SelectPlayer(playerToShow);
                CoAnimator.Callback(delegate
                {
                    if (!needsRealigning && !scrollingToPlayer)
                    {
                        this.DisplaySelectedPlayer();
                    }
                }, 0.25f);
            }
        }, 0.15f);
    });
    }

    /// <summary>
    /// Returns the selected hero to its slot, because showcase moves can shift it. It sets
    /// needsRealigning so Update will snap again, and ends any running showcase. Requires
    /// SelectedPlayer to be set.
    /// </summary>
    private void StopDisplayingPlayer()
    {
        this.needsRealigning = true;
        this.dungeonCutout.BecomeVisible(false, this.SelectedPlayer);
        this.SelectedPlayer.transform.parent = this.dungeonCutout.playerContainer;
        this.SelectedPlayer.transform.localPosition = this.originalPlayerLocations[this.SelectedPlayer];

        if (this.showingOffPlayer)
        {
            this.showingOffPlayer = false;
            this.SpreadOut(false);
            // Stopping by name works because DisplaySelectedPlayer starts the coroutine with the
            // same string. Powers are interrupted because a Power or HoldPower step may still be
            // charging.
            this.StopCoroutine("DoPlayerActions");
            this.SelectedPlayer.InterruptPowers();
        }
    }

    /// <summary>
    /// Only heroes that can be played, bought or pulled, plus the two pseudo-heroes, get a
    /// showcase. The flag is set either way, so StopDisplayingPlayer still treats the hero as
    /// shown.
    /// </summary>
    private void DisplaySelectedPlayer()
    {
        showingOffPlayer = true;

        if (this.SelectedPlayer == this.randomCharacter || SelectedPlayer == offerwallCharacter || Singleton<SaveManager>.Instance.IsHeroUnlocked(this.SelectedPlayer) || SelectedPlayer.availableInVendingMachine || SelectedPlayer.availableForPurchase)
        {
            this.SpreadOut(true);
            // Shrinks from characterLargeScale back to unit scale so the hero fits the cutout set
            // up for it.
            CoAnimatorHelper.LerpLocalScaleTo(this.SelectedPlayer.transform, Vector3.one, 0.35f, 0f, Ease.EaseInOutBack);
            this.dungeonCutout.BecomeVisible(true, this.SelectedPlayer);

            CoAnimator.Callback(delegate
            {
                // Checked again after the delay because the user may have scrolled away, or the
                // screen may have closed, in the meantime.
                if (!needsRealigning && !scrollingToPlayer && showingOffPlayer && Active)
                {
                    this.StartCoroutine("DoPlayerActions");
                }
            }, this.selectedInitialWait);
        }
    }

    /// <summary>
    /// Showcase loop. For each cardinal direction other than the one the hero faces, it triggers
    /// that side's enemies, performs the configured action, pauses, then turns toward the next
    /// direction. It runs until showingOffPlayer is cleared or the hero is deactivated.
    /// </summary>
    private IEnumerator DoPlayerActions()
    {
        // The pseudo-heroes and inactive heroes have no showcase, so the coroutine ends at once.
        if (this.SelectedPlayer == this.randomCharacter || SelectedPlayer == offerwallCharacter || !this.SelectedPlayer.gameObject.activeInHierarchy)
        {
            yield break;
        }
        else
        {
            yield return new WaitForSeconds(this.selectedInitialWait);

            IntVector2 currentDirection = IntVector2.down;
            while (this.showingOffPlayer)
            {
                foreach (IntVector2 nextDir in IntVector2.cardinalDirections)
                {
                    // Skips turning toward the direction the hero already faces, which can happen
                    // when one pass over the directions starts again.
                    if (!this.showingOffPlayer || nextDir == currentDirection)
                    {
                        continue;
                    }

                    // The display data describes what happens while the hero faces
                    // currentDirection; the next direction only affects the turn.
                    CharacterSelectDisplay display = this.SelectedPlayer.GetCharacterSelectDisplayForDirection(currentDirection);

                    // Enemies appear after the display's own delay, on a callback that can fire
                    // after the showcase has ended, so it checks the flag first.
                    CoAnimator.Callback(() =>
                    {
                        if (!this.showingOffPlayer)
                        {
                            return;
                        }

                        this.dungeonCutout.ActivateEnemies(currentDirection);

                        if (currentDirection == IntVector2.up || currentDirection == IntVector2.down)
                        {
                            // When a hero's display sets the simultaneous flag for an axis, the
                            // enemies on the opposite side of that axis are activated too.
                            if (this.SelectedPlayer.downAndUpDisplaySimultaneous)
                            {
                                foreach (IntVector2 dirs in new[] { IntVector2.up, IntVector2.down })
                                {
                                    if (dirs != currentDirection)
                                    {
                                        this.dungeonCutout.ActivateEnemies(dirs);
                                    }
                                }
                            }
                        }
                        else if (currentDirection == IntVector2.left || currentDirection == IntVector2.right)
                        {
                            if (this.SelectedPlayer.leftAndRightDisplaySimultaneous)
                            {
                                foreach (IntVector2 dirs in new[] { IntVector2.left, IntVector2.right })
                                {
                                    if (dirs != currentDirection)
                                    {
                                        this.dungeonCutout.ActivateEnemies(dirs);
                                    }
                                }
                            }
                        }

                    }, display.enemyDelay);

                    if (display.characterActionDelay > 0f)
                    {
                        yield return new WaitForSeconds(display.characterActionDelay);
                    }

                    // Ends the loop if the hero was deactivated during the wait, for example when
                    // it was returned to the pool.
                    if (!this.SelectedPlayer.gameObject.activeSelf)
                    {
                        yield break;
                    }

                    if (display.characterAction == CharacterSelectAction.Attack)
                    {
                        this.SelectedPlayer.attack.TryAttack(false);
                    }
                    else if (display.characterAction == CharacterSelectAction.Power)
                    {
                        // Fixed timings per action type: Power readies for 0.25 s then fires;
                        // HoldPower readies for 1.15 s then is interrupted; ChargeAndRelease
                        // readies for 0.65 s then fires.
                        this.SelectedPlayer.ReadyPowers();
                        yield return new WaitForSeconds(0.25f);
                        this.SelectedPlayer.ExecutePowers();
                    }
                    else if (display.characterAction == CharacterSelectAction.HoldPower)
                    {
                        this.SelectedPlayer.ReadyPowers();
                        yield return new WaitForSeconds(1.15f);
                        this.SelectedPlayer.InterruptPowers();
                    }
                    else if (display.characterAction == CharacterSelectAction.ChargeAndRelease)
                    {
                        this.SelectedPlayer.ReadyPowers();
                        yield return new WaitForSeconds(0.65f);
                        this.SelectedPlayer.ExecutePowers();
                    }
                    else if (display.characterAction == CharacterSelectAction.MoveForwardThenBack)
                    {
                        // Steps one cell toward the current direction, turns round, then steps
                        // back, so the hero ends on its starting cell.
                        this.SelectedPlayer.movement.MoveTo(this.SelectedPlayer.gridPos + currentDirection, true, currentDirection);
                        yield return new WaitForSeconds(0.5f);
                        this.SelectedPlayer.movement.TryRotateTo(-currentDirection);
                        yield return new WaitForSeconds(0.25f);
                        this.SelectedPlayer.movement.MoveTo(this.SelectedPlayer.gridPos - currentDirection, true, -currentDirection);
                    }
                    else if (display.characterAction == CharacterSelectAction.Wait || 
                        display.characterAction == CharacterSelectAction.TempTurnBack || 
                        display.characterAction == CharacterSelectAction.TempTurnLeft || 
                        display.characterAction == CharacterSelectAction.TempTurnRight)
                    {
                        // Wait and the temporary-turn actions only pause for 0.6 s here; the turn
                        // itself is applied when the next direction is prepared.
                        yield return new WaitForSeconds(0.6f);
                    }

                    // An override of 0 removes the pause entirely; -1 or any lower value falls
                    // back to selectedTurnWait.
                    yield return new WaitForSeconds(this.SelectedPlayer.turnWaitTimeOverride > -1f ? this.SelectedPlayer.turnWaitTimeOverride : this.selectedTurnWait);
                    
                    if (!this.SelectedPlayer.gameObject.activeSelf)
                    {
                        yield break;
                    }

                    CharacterSelectDisplay nextAction = this.SelectedPlayer.GetCharacterSelectDisplayForDirection(nextDir);

                    if(nextAction.characterAction == CharacterSelectAction.TempTurnBack || 
                        nextAction.characterAction == CharacterSelectAction.TempTurnLeft || 
                        nextAction.characterAction == CharacterSelectAction.TempTurnRight)
                    {
                        // TempTurnBack is 180 degrees, TempTurnLeft -90 and TempTurnRight 90. The
                        // hero faces nextDir rotated about the vertical axis by that angle, not
                        // nextDir itself.
                        float rotAmount = nextAction.characterAction == CharacterSelectAction.TempTurnBack ? 180f : (nextAction.characterAction == CharacterSelectAction.TempTurnLeft) ? -90f : 90f;

                        IntVector2 destinationDir = (Quaternion.AngleAxis(rotAmount, Vector3.up) * nextDir.ToVector3X0Z()).ToIntVector2XZ();

                        this.SelectedPlayer.movement.TryRotateTo(destinationDir);
                    }
                    else
                    {
                        this.SelectedPlayer.movement.TryRotateTo(nextDir);
                    }

                    yield return new WaitForSeconds(this.selectedAttackWait);
                    currentDirection = nextDir;
                }
            }

            // Reached once the flag clears between steps. Any held power is interrupted.
            this.SelectedPlayer.InterruptPowers();
        }
    }

    /// <summary>
    /// Moves each other hero 1.5 units away from the selected one, or back to its slot when spread
    /// is false, with a 0.25 s lerp. The hero being shown stays where it is.
    /// </summary>
    private void SpreadOut(bool spread)
    {
        this.currentLineOfPlayers.ForEach(delegate (Player x)
        {
            if (x == this.SelectedPlayer && this.showingOffPlayer)
            {
                return;
            }

            // The index difference is clamped to -1..1. With the selected hero at index 5, a hero
            // at index 2 gives -1 and moves 1.5 units toward negative x, while one at index 7
            // moves the same distance the other way.
            Vector3 move = (float)Mathf.Clamp(this.currentLineOfPlayers.IndexOf(x) - this.currentLineOfPlayers.IndexOf(this.SelectedPlayer), -1, 1) * Vector3.right * 1.5f;

            if (!spread)
            {
                move = Vector3.zero;
            }

            CoAnimatorHelper.LerpLocalPositionTo(x.transform, this.originalPlayerLocations[x] + move, 0.25f);
        });
    }

    /// <summary>
    /// Container position that centres the last hero in the line. Update uses it as the far scroll
    /// bound.
    /// </summary>
    private Vector3 GetFurthestPlayerPosition()
    {
        return -this.originalPlayerLocations[this.currentLineOfPlayers.Last()];
    }

    /// <summary>
    /// The centre of view is taken to be world x 0. Ties in distance go to the hero that comes
    /// first in allPlayers, because LINQ OrderBy is a stable sort.
    /// </summary>
    private Player GetPlayerAtCurrentPosition()
    {
        return this.GetPlayerAtPosition(Vector3.zero);
    }

    private Player GetPlayerAtPosition(Vector3 pos)
    {
        // First throws when allPlayers is empty, so this must only be called while the line
        // exists.
        return (from x in this.allPlayers
                orderby Mathf.Abs(x.transform.position.x - pos.x)
                select x).First<Player>();
    }

    /// <summary>
    /// Makes a hero the highlighted one: enlarges it, shrinks and tints the previous hero, and
    /// refills the name, stats, experience, description and buttons. It returns early when the hero
    /// is unchanged, or when the tutorial forbids that hero.
    /// </summary>
    private void SelectPlayer(Player hero)
    {
        if (this.SelectedPlayer == hero)
        {
            return;
        }

        if (TutorialManager.IsTutorialInProgress &&
            hero.id != Singleton<TutorialManager>.Instance.KnightId &&
            hero.id != Singleton<TutorialManager>.Instance.ArcherId)
        {
            return;
        }

        float time = 0.25f;

        hero.GetTier();

        // Plays once for each real change of selection, since repeated calls for the same hero
        // return early above.
        Singleton<InterfaceSoundsList>.Instance.heroScroll.Play();

        Singleton<PlayerManager>.Instance.TemporarySelectedPlayer = hero;

        // Heroes flagged InfoUpdated show the "new" text. If the hero is still selected 4 s later,
        // the state becomes NotPlayAfterUpdated and the text is hidden.
        if (Singleton<SaveManager>.Instance.GetHeroPlayState(hero) == CharacterPlayState.InfoUpdated)
        {
            this.newHeroText.TextMesh.enabled = true;

            CoAnimator.CallbackNamed("hero info updated", delegate
            {
                if (this.SelectedPlayer == hero)
                {
	                Singleton<SaveManager>.Instance.SetHeroPlayState(hero, CharacterPlayState.NotPlayAfterUpdated);
	                this.newHeroText.TextMesh.enabled = false;
                }
            }, 4f);
        }
        else
        {
            this.newHeroText.TextMesh.enabled = false;
        }

        Player oldPlayer = SelectedPlayer;

        this.SelectedPlayer = hero;

        // The previous hero gets the "pool" trigger, its animator is switched off a moment later,
        // and it shrinks and turns back to face the camera. SetPlayerMaterial then applies its
        // unselected tint.
        if (oldPlayer != null)
        {
            CoAnimator.Callback(delegate
            {
                oldPlayer.animator.enabled = false;
            }, 0.01f);
            DalritoHelper.SetTriggerIfExists(oldPlayer.animator, "pool");
            oldPlayer.facingDirection = -IntVector2.up;
            CoAnimatorHelper.LerpLocalScaleTo(oldPlayer.transform, Vector3.one * characterSmallScale, time, 0.01f);
            CoAnimatorHelper.LerpRotationTo(oldPlayer.transform, Quaternion.Euler(0, 180, 0), time, 0.01f);
            this.SetPlayerMaterial(oldPlayer);
        }

        // The play button twinkles for both updated states; Select resets them to None when the
        // hero is played.
        switch (Singleton<SaveManager>.Instance.GetHeroPlayState(hero))
        {
            case CharacterPlayState.InfoUpdated:
            case CharacterPlayState.NotPlayAfterUpdated:
                playButton.StartTwinkle();
                break;
            default:
                playButton.StopTwinkle();
                break;
        }

        SelectedPlayer.animator.enabled = true;
        CoAnimatorHelper.LerpLocalScaleTo(this.SelectedPlayer.transform, Vector3.one * this.characterLargeScale, time, 0.01f);
        CoAnimatorHelper.LerpRotationTo(this.SelectedPlayer.transform, Quaternion.Euler(0, 180, 0), time, 0.01f);
        this.SelectedPlayer.facingDirection = -IntVector2.up;
        this.SetPlayerMaterial(this.SelectedPlayer);

        // The pseudo-heroes show no hearts or swords, a "?" for level and costume, and no
        // experience UI.
        if (this.SelectedPlayer == this.randomCharacter)
        {
            this.characterName.LocalizationID = "player_random";
            this.SetHearts(0);
            this.SetSwords(0);
            this.levelText.UnlocalizedTitle = "?";
            this.costumeText.UnlocalizedTitle = "?";
            DalritoHelper.SetVisibleAndInteractable(experienceBarGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
            DalritoHelper.SetVisibleAndInteractable(experienceTextGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        }
        else if (this.SelectedPlayer == this.offerwallCharacter)
        {
            this.characterName.LocalizationID = "offerwall_gold";
            this.SetHearts(0);
            this.SetSwords(0);
            this.levelText.UnlocalizedTitle = "?";
            this.costumeText.UnlocalizedTitle = "?";
            DalritoHelper.SetVisibleAndInteractable(experienceBarGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
            DalritoHelper.SetVisibleAndInteractable(experienceTextGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        }
        else
        {
            this.characterName.LocalizationID = hero.localizationID;
            this.SetHearts(hero.health.MaxHearts);
            this.SetSwords(hero.attack.damage);

            int level = Singleton<SaveManager>.Instance.GetHeroLevel(hero);
            this.levelText.UnlocalizedTitle = string.Empty + level;
            int experience = Singleton<SaveManager>.Instance.GetHeroExperience(hero);
            int levelUpExperience = Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(level);

            bool unlocked = Singleton<SaveManager>.Instance.IsHeroUnlocked(hero);
            DalritoHelper.SetVisibleAndInteractable(experienceBarGroup, unlocked, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
            DalritoHelper.SetVisibleAndInteractable(experienceTextGroup, unlocked, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);

            // Costume indices are stored from 0 and shown from 1.
            costumeText.UnlocalizedTitle = string.Empty + (Singleton<SaveManager>.Instance.GetHeroCostumeIndex(hero) + 1);
            // At max level the bar is full and shows the requirement of the last level on both
            // sides, for example "500/500" when GetExperienceToLevelUp(max - 1) is 500.
            if (level >= Singleton<PlayerManager>.Instance.GetMaxLevel(hero))
            {
                this.experienceBarProgressImage.color = Singleton<InterfaceManager>.Instance.ExperienceBarMaxedColor;
                this.experienceBar.value = 1f;
                int finalXp = Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(Singleton<PlayerManager>.Instance.GetMaxLevel(hero) - 1);
                this.experienceText.UnlocalizedTitle = finalXp + "/" + finalXp;
            }
            else
            {
                this.experienceBarProgressImage.color = Singleton<InterfaceManager>.Instance.ExperienceBarNormalColor;
                // Otherwise the fill is a plain ratio: 120 of 300 experience gives 0.4, shown as
                // "120/300".
                this.experienceBar.value = (float)experience / (float)levelUpExperience;
                this.experienceText.UnlocalizedTitle = experience + "/" + levelUpExperience;
            }
        }

        DalritoHelper.SetVisibleAndInteractable(containerCanvasGroup, true);
        
        if(hero == offerwallCharacter){
            this.characterDescription.LocalizationID = "offerwall_tip";
        }
        else if (Singleton<SaveManager>.Instance.IsHeroUnlocked(hero) || 
            !Singleton<InterfaceManager>.Instance.DoesLocalizationIDExist(hero.localizationQuestID))
        {
            this.characterDescription.LocalizationID = hero.localizationDescID;
        }
        else
        {
            string ammount = hero.CustomHeroUnlock != null ? (hero.CustomHeroUnlock.GetAmountRemaining() + string.Empty) : string.Empty;
            this.characterDescription.LocalizationID = hero.localizationQuestID;
            this.characterDescription.ReplaceNumber100 = string.Empty + ammount;
            // Costume text is forced to "1" for locked heroes that show the quest text.
            costumeText.UnlocalizedTitle = "1";
        }

        this.normalHighscore.TextMesh.text = string.Empty + Singleton<SaveManager>.Instance.GetHighscore(hero);
        
        RefreshButton();

        // Clears projectiles left over from the previous hero's showcase.
        Singleton<ProjectileHolder>.Instance.ClearAllCharacterSelect();
    }

    /// <summary>
    /// Picks the single main button the panel shows. Offerwall, random and unlocked heroes, and
    /// purchasable heroes while purchases are allowed, get the panel; all others hide it and
    /// return. The branch then sets labels, icons and the lock overlay.
    /// </summary>
    private void RefreshButton()
    {
        // In the tutorial only the archer shows a play button; any other hero hides the button
        // group.
        if(TutorialManager.IsTutorialInProgress)
        {
            if (this.SelectedPlayer.id == Singleton<TutorialManager>.Instance.ArcherId)
            {
                DalritoHelper.SetVisibleAndInteractable(this.buttonGroup, true, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
                this.selectCharacterButton.disabledAndHidden = false;
                this.selectCharacterCostumeButton.disabledAndHidden = true;
                this.buyCharacterButton.disabledAndHidden = true;

                DalritoHelper.SetVisibleAndInteractable (this.lockGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
            }
            else
            {
                DalritoHelper.SetVisibleAndInteractable(this.buttonGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
            }

            return;
        }

        if (this.SelectedPlayer == this.randomCharacter || this.SelectedPlayer == this.offerwallCharacter || Singleton<SaveManager>.Instance.IsHeroUnlocked(this.SelectedPlayer) || (this.SelectedPlayer.availableForPurchase && Singleton<CollusionManager>.Instance.AllowPurchases))
        {
            DalritoHelper.SetVisibleAndInteractable(this.buttonGroup, true, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        }
        else
        {
            DalritoHelper.SetVisibleAndInteractable(this.buttonGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
            return;
        }

        if(this.SelectedPlayer == this.offerwallCharacter)
        {
            this.selectCharacterCostumeButton.disabledAndHidden = true;
            this.selectCharacterButton.disabledAndHidden = false;
            this.selectCharacterButton.LocalizationID = "offerwall_gold";
            this.selectCharacterButton.IconSprite = this.offerwallIcon;
            this.buyCharacterButton.disabledAndHidden = true;
            DalritoHelper.SetVisibleAndInteractable(this.lockGroup,false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        }
        else if (this.SelectedPlayer == this.randomCharacter || Singleton<SaveManager>.Instance.IsHeroUnlocked(this.SelectedPlayer))
        {
            // The costume button is shown only when the hero has at least one costume idle
            // display.
            this.selectCharacterCostumeButton.disabledAndHidden = this.SelectedPlayer.CostumeIdleDisplays.Length == 0;
            this.selectCharacterButton.disabledAndHidden = false;
            this.selectCharacterButton.LocalizationID = "play";
            this.selectCharacterButton.IconSprite = this.selectHeroIcon;
            this.buyCharacterButton.disabledAndHidden = true;
            DalritoHelper.SetVisibleAndInteractable(this.lockGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        }
        else if (!Singleton<SaveManager>.Instance.IsHeroUnlocked(this.SelectedPlayer.id) && Singleton<SaveManager>.Instance.IsSpecialHero(this.SelectedPlayer.id))
        {
            this.selectCharacterCostumeButton.disabledAndHidden = true;
            this.selectCharacterButton.disabledAndHidden = false;
            this.selectCharacterButton.LocalizationID = "play";
            this.selectCharacterButton.IconSprite = this.packageIcon;
            this.buyCharacterButton.disabledAndHidden = true;
            DalritoHelper.SetVisibleAndInteractable(this.lockGroup, true, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        }
        else
        {
            this.selectCharacterCostumeButton.disabledAndHidden = true;
            this.selectCharacterButton.disabledAndHidden = true;
            this.buyCharacterButton.disabledAndHidden = false;
            // Plain purchasable heroes show the buy button with the price text supplied for that
            // hero.
            this.buyCharacterButton.UnlocalizedTitle = Singleton<CollusionManager>.Instance.GetPurchaseText(this.SelectedPlayer);
            DalritoHelper.SetVisibleAndInteractable(this.lockGroup, true, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        }
    }

    /// <summary>
    /// Enables the first n icons and disables the rest; damage 2 with five icons shows two, and
    /// values beyond the array length show all of them.
    /// </summary>
    private void SetSwords(int swords)
    {
        for (int i = 0; i < this.swords.Length; i++)
        {
            this.swords[i].enabled = (i < swords);
        }
    }

    /// <summary>
    /// Same scheme as SetSwords, using the hero's maximum hearts.
    /// </summary>
    private void SetHearts(int hearts)
    {
        for (int i = 0; i < this.hearts.Length; i++)
        {
            if (i >= hearts)
            {
                this.hearts[i].enabled = false;
            }
            else
            {
                this.hearts[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Action of the main button. Offerwall opens the offerwall. Locked package heroes open the
    /// special overlay. Unlocked heroes are saved as the choice, and the screen moves to
    /// StartOfRun.
    /// </summary>
    public void Select()
    {
        Debug.Log("Selected player: " + this.SelectedPlayer);

        if (TutorialManager.IsTutorialInProgress)
        {
            Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialSelect);
        }

        if (SelectedPlayer == offerwallCharacter)
        {
            Yodo1Manager.Instance.ShowOfferwall();
            Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventClickWall,"Store");
        }
        else if (!Singleton<SaveManager>.Instance.IsHeroUnlocked(this.SelectedPlayer.id))
        {
            if (Singleton<SaveManager>.Instance.IsSpecialHero(this.SelectedPlayer.id))
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ButtonClicked:HeroSelect:OpenPirateOverlay");
                this.specialSaleObject.SetActive(true);
                DalritoHelper.SetVisibleAndInteractable(this.specialGroup, true);

                // Builds the overlay title from the package's hero names joined by " + ", with the
                // gold text added when there is a bonus: heroes A and B with a bonus give "A + B +
                // gold".
                PurchasePackage package = Singleton<SaveManager>.Instance.GetPurchasePackage(this.SelectedPlayer.id);
                string title = string.Empty;
                bool first = true;
                foreach (string playerId in package.players)
                {
                    Player player = (from x in ResourcesManager.GetAllPlayers()
                                     where x.id == playerId
                                     select x).FirstOrDefault<Player>();

                    if (!first)
                    {
                        title += " + ";
                    }

                    title += Singleton<InterfaceManager>.Instance.GetLocalizedString(player.localizationID);
                    first = false;
                }

                if (package.bonus > 0)
                {
                    title += " + " + Singleton<InterfaceManager>.Instance.GetLocalizedString("continue_pay_gold");
                    this.specialBonusDesc.LocalizationID = "gameover_last_buy_bonus";
                    this.specialBonusDesc.ReplaceNumber100 = string.Empty + package.bonus;
                    this.specialBonusAmount.UnlocalizedTitle = string.Empty + package.bonus;
                }
                else
                {
                    // With no bonus the bonus description is emptied and its group is hidden just
                    // below.
                    this.specialBonusDesc.LocalizationID = string.Empty;
                }
                
                DalritoHelper.SetVisibleAndInteractable(this.specialBonusGroup, package.bonus > 0);

                this.specialTitle.UnlocalizedTitle = title;
                this.specialDescription.LocalizationID = package.desc;
                this.specialSpawner.SpawnManual(package.prefab);
          
                Image fade = this.specialGroup.GetComponent<Image>();
                // Fades the overlay backdrop to 90% opacity; CloseSpecialOverlay fades it back to
                // 0.
                CoAnimatorHelper.LerpColorTo(fade, fade.color.WithAlpha(0.9f));

                this.specialGroup.GetComponentsInChildren<AnimateInterfaceElement>().ForEach(x => x.Enter(this));
                this.specialButton.UnlocalizedTitle = Singleton<CollusionManager>.Instance.GetPurchaseText(this.SelectedPlayer);
            }
            else
            {
                Debug.LogError("Unknown locked hero selected! " + this.SelectedPlayer);
            }
        }
        else
        {
            Singleton<InterfaceSoundsList>.Instance.heroSelected.Play();

            // In the tutorial nothing is saved; only the archer triggers the tutorial step.
            if (TutorialManager.IsTutorialInProgress)
            {
                if (SelectedPlayer.id == Singleton<TutorialManager>.Instance.ArcherId)
                {
                    TutorialManager.ArcherSelected();
                }
            }
            else if (this.SelectedPlayer == this.randomCharacter)
            {
                // The random pick is saved under the literal id "random", not under the random
                // prefab's id.
                Singleton<SaveManager>.Instance.SetSelectedPlayer("random");
            }
            else
            {
                Singleton<SaveManager>.Instance.SetSelectedPlayer(this.SelectedPlayer.id);
                // Playing a hero clears its updated state, so the twinkle and the "new" text stop.
                switch (Singleton<SaveManager>.Instance.GetHeroPlayState(this.SelectedPlayer))
                {
                    case CharacterPlayState.InfoUpdated:
                    case CharacterPlayState.NotPlayAfterUpdated:
                        Singleton<SaveManager>.Instance.SetHeroPlayState(this.SelectedPlayer, CharacterPlayState.None);
                        break;
                }
            }

            if (!TutorialManager.IsTutorialInProgress)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("HeroSelected:" + this.SelectedPlayer.name);
            }

            Singleton<InterfaceManager>.Instance.TransitionToScreenType(InterfaceScreenType.StartOfRun);
        }
    }

    /// <summary>
    /// Rebuilds the costume rows, one per level from 1 to the hero's max level; max level 5 gives
    /// rows for levels 1 to 5. Old rows are destroyed first so reopening does not duplicate them.
    /// </summary>
    public void OpenCostumes()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ButtonClicked:HeroSelect:OpenCostumes");
        this.DestroyCostumes();

        int maxLevel = Singleton<PlayerManager>.Instance.GetMaxLevel(this.SelectedPlayer);
        for (int i = 0; i < maxLevel; i++)
        {
            CostumeSelectRow row = DalritoHelper.Instantiate(costumeSelectRowPrefab, costumesRowContainer);
            row.Init(this.SelectedPlayer, i + 1);
            row.OnCostumeSelected += this.SelectCostume;
            this.costumeSelectRows.Add(row);
        }

        DalritoHelper.SetVisibleAndInteractable(costumeOverlayGroup, true);
        this.costumeOverlayGroup.GetComponentsInChildren<AnimateInterfaceElement>().ForEach(x => x.Enter(this));
    }

    /// <summary>
    /// Saves the chosen costume, refreshes the hero's meshes so the change shows at once, and
    /// closes the overlay.
    /// </summary>
    private void SelectCostume(CostumeSelectRow row)
    {
        int costumeIndex = row.costumeIndex;
        Singleton<SaveManager>.Instance.SetHeroCostumeIndex(this.SelectedPlayer, costumeIndex);
        this.SelectedPlayer.RefreshMeshAnimators();
        this.CloseCostumeOverlay();
    }

    /// <summary>
    /// Unsubscribes before the rows are destroyed, so no destroyed row keeps a handler pointing at
    /// this screen.
    /// </summary>
    private void DestroyCostumes()
    {
        this.costumeSelectRows.ForEach(x => x.OnCostumeSelected -= this.SelectCostume);
        this.costumeSelectRows.Clear();
        DalritoHelper.DestroyChildren(this.costumesRowContainer);
    }

    /// <summary>
    /// Input is blocked at once while the elements animate out; hiding and destroying the rows wait
    /// 0.6 s for that animation.
    /// </summary>
    public void CloseCostumeOverlay()
    {
        this.costumeOverlayGroup.interactable = false;
        this.costumeOverlayGroup.blocksRaycasts = false;

        this.costumeOverlayGroup.GetComponentsInChildren<AnimateInterfaceElement>().ForEach(x => x.Exit(this));

        CoAnimator.Callback(delegate
        {
            DalritoHelper.SetVisibleAndInteractable(costumeOverlayGroup, false);
            this.DestroyCostumes();
        }, 0.6f);
    }

    /// <summary>
    /// The handler is subscribed before the purchase starts so the result event reaches it. Nothing
    /// happens for non-special heroes or when there is no package.
    /// </summary>
    public void BuySpecialHero()
    {
        if (Singleton<SaveManager>.Instance.IsSpecialHero(this.SelectedPlayer.id))
        {
            PurchasePackage package = Singleton<SaveManager>.Instance.GetPurchasePackage(this.SelectedPlayer.id);
            if (package != null)
            {
                Singleton<CollusionManager>.Instance.onPurchaseResult += this.HandleSpecialHeroPurchased;
                Singleton<CollusionManager>.Instance.TryPurchase(package.id, HeroPurchaseLocation.HeroSelect);
            }
        }
    }

    /// <summary>
    /// Handles the first purchase result and then unsubscribes. On success it looks up the package
    /// by the selected hero, marks it purchased, plays a coin animation for any bonus, and opens
    /// the unlock screen when the package contains heroes.
    /// </summary>
    public void HandleSpecialHeroPurchased(string packageId, bool success)
    {
        Singleton<CollusionManager>.Instance.onPurchaseResult -= this.HandleSpecialHeroPurchased;
        if (success)
        {
            PurchasePackage package = Singleton<SaveManager>.Instance.GetPurchasePackage(this.SelectedPlayer.id);
            if (package != null)
            {
                package.purchased = true;
                if (package.bonus > 0)
                {
                    Singleton<InterfaceManager>.Instance.SpawnAnimation(InterfaceSpawnActionType.Frenzy, InterfaceSpawnIconType.Coin, package.bonus,specialSaleObject.transform);
                }

                if (package.players.Count > 0)
                {
                    Singleton<InterfaceManager>.Instance.TransitionToCharacterUnlock(this.SelectedPlayer.id);
                }
            }
        }
        else
        {
            Debug.LogWarning("Oh no! Buying player failed: " + packageId);
        }
    }

    private void PlayHeroPurchasedEffect()
    {
        this.purchaseParticles.Play();
        Singleton<InterfaceSoundsList>.Instance.newHeroUnlocked.Play();
    }

    /// <summary>
    /// Plays the overlay's exit animations and a 0.6 s fade; it then hides the group, deactivates
    /// the sale object and clears the spawned preview. ExitTransition also calls it.
    /// </summary>
    public void CloseSpecialOverlay()
    {
        this.specialGroup.GetComponentsInChildren<AnimateInterfaceElement>().ForEach(x => x.Exit(this));
        Image fade = this.specialGroup.GetComponent<Image>();
        CoAnimatorHelper.LerpColorTo(fade, fade.color.WithAlpha(0f), 0.6f);

        CoAnimator.Callback(delegate
        {
            DalritoHelper.SetVisibleAndInteractable(this.specialGroup, false);
            this.specialSaleObject.SetActive(false);
            this.specialSpawner.ClearSpawn();
        }, 0.6f);
    }

    /// <summary>
    /// Starts a money purchase of the selected hero by id. The result arrives through
    /// HeroPurchaseResult, subscribed just before the call.
    /// </summary>
    public void BuyCharacterForActualRealWorldMoneyImNotKiddingAboutThis()
    {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ButtonClicked:HeroSelect:BuyHero:" + SelectedPlayer.name);
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "PurchaseHero", SelectedPlayer.name);
            Singleton<CollusionManager>.Instance.onPurchaseResult += HeroPurchaseResult;
            Singleton<CollusionManager>.Instance.TryPurchase(this.SelectedPlayer.id, HeroPurchaseLocation.HeroSelect);

            Singleton<SaveManager>.Instance.UseFreeCredit();
            this.RefreshButton();
    }

    /// <summary>
    /// On success the line is rebuilt, so the newly unlocked hero moves to its new group, and then
    /// the screen scrolls to it by the id from the result. On failure only the analytics event is
    /// sent.
    /// </summary>
    private void HeroPurchaseResult(string playerid, bool purchased)
    {
        Singleton<CollusionManager>.Instance.onPurchaseResult -= HeroPurchaseResult;
        if(purchased)
        {
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "PurchaseHero", SelectedPlayer.name);
            this.PlayHeroPurchasedEffect();
            this.RefreshPlayers();
            this.ScrollToPlayer(this.allPlayers.Where(x => x.id == playerid).FirstOrDefault());
            this.RefreshButton();
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "PurchaseHero", SelectedPlayer.name);
        }
    }

    /// <summary>
    /// Slides the bottom panel between its start position and a point below the screen by its
    /// height plus 10, for example y = -210 for a 200-tall panel. Completion is reported at once
    /// when instant, otherwise after the 0.5 s slide.
    /// </summary>
    private void AnimateTransition(bool appear, bool instant)
    {
        Vector3 bottomOutOfFrame = (Vector3.up * (-this.bottomContainer.sizeDelta.y - 10f));

        // Buttons are refreshed only before an animated appear, so they are correct as the panel
        // slides in.
        if(appear && !instant)
        {
            this.RefreshButton();
        }

        Vector3 target = appear ? this.containerStartPos : bottomOutOfFrame;

        if (instant)
        {
            if (appear)
            {
                this.EnterTransitionCompleted();
            }
            else
            {
                this.ExitTransitionCompleted();
            }
        }
        else
        {
            float time = 0.5f;
            CoAnimatorHelper.LerpAnchoredPositionTo(this.bottomContainer, target, time, 0f, Ease.EaseInOutBack);
            CoAnimator.Callback(delegate
            {
	            if (appear)
	            {
	                this.EnterTransitionCompleted();
	            }
	            else
	            {
	                this.ExitTransitionCompleted();
	            }
            }, time);
        }
    }

    /// <summary>
    /// Back leaves for StartOfRun, except during the tutorial, where escape does nothing.
    /// </summary>
    public override void HandleEscape()
    {
        if(!TutorialManager.IsTutorialInProgress)
        {
            Singleton<InterfaceManager>.Instance.TransitionToScreenType(InterfaceScreenType.StartOfRun);
        }
    }
}
