/*
 * Runs the prize machine screen, where coins unlock a hero. Once the resource pool is populated,
 * it builds one machine under the container and listens for that machine's toybox-open event. The
 * use button spends coins, choosing a fixed hero during the tutorial and a random unlock
 * otherwise, and starts the machine's spit-out animation. When the toybox opens, the screen
 * flashes and moves to the character-unlock screen with the chosen hero. The machine is also moved
 * between the UI and Inactive Room layers on enter and after exit.
 */
using System.Linq;
using System.Security.Cryptography;
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


    public class PrizeMachineInterfaceScreen : InterfaceScreen
    {
        [SerializeField]
        [Header("UI")]
        RentenorButton useMachineButton;
        [SerializeField]
        RentenorButton offerwallButton;

        [SerializeField]
        [Header("Machines")]
        RectTransform machinesContainer;
        [SerializeField]
        RectTransform machinePoserPrefab;

        [SerializeField]
        AnimateInterfaceElement[] exitAnimations;

        /// <summary>
        /// UseMachineButton sets these and ToyboxOpened reads them later, so the button press has
        /// to come before the open event.
        /// </summary>
        Player unlockedHero;
        bool unlockedHeroIsNew;
        VendingMachine currentMachine;

        protected override void Awake()
        {
            base.Awake();
            ResourcesManager.Instance.onPoolPopulated += SetupMachines;
        }

        /// <summary>
        /// Runs once, because it unsubscribes itself first. It clears the container and uses only
        /// the first vending-machine grid object; First throws if there is none.
        /// </summary>
        void SetupMachines()
        {
            ResourcesManager.Instance.onPoolPopulated -= SetupMachines;

            machinesContainer.DestroyChildren();

            var machineObject = ResourcesManager.GetAllGridObjectsOfType(GridObjectType.VendingMachine).First();

            var machinePoser = DalritoHelper.Instantiate(machinePoserPrefab, machinesContainer, true, true, true);
            var machine = ResourcesManager.InstantiatePoolable(machineObject, machinePoser.GetChild(0), true, true, true, "UI").GetComponent<VendingMachine>();

            SelectMachine(machine);
        }

        public void SelectMachine(VendingMachine machine)
        {
            // Shifts the container by the negative of the machine's local x, so the machine lines
            // up with the container's origin. For example, a machine at x = 200 moves the
            // container to x = -200.
            machinesContainer.localPosition = new Vector3(-machine.transform.localPosition.x, machinesContainer.localPosition.y, machinesContainer.localPosition.z);
            
            // Unhooking the previous machine stops it from still calling ToyboxOpened.
            if(currentMachine != null)
            {
                currentMachine.onToyboxOpen -= ToyboxOpened;
            }

            currentMachine = machine;
            currentMachine.onToyboxOpen += ToyboxOpened;
        }

        public override void Enter()
        {
            base.Enter();

            // During the tutorial, coins are added in steps of 100 until an unlock is affordable,
            // so the tutorial raffle cannot be blocked by a low balance.
            if (TutorialManager.IsTutorialInProgress && !SaveManager.Instance.CanAffordToUnlockCharacter)
            {
                while (!SaveManager.Instance.CanAffordToUnlockCharacter)
                {
                    SaveManager.Instance.AddCoins(100, CoinSourceReason.CompleteTutorial, "No money");
                }
                RefreshUseButton();
            }

            RefreshUseButton();
            
            // Outside play mode the method stops here, before layers or currentMachine are
            // touched.
            if (Application.isPlaying == false) { return; }

            machinesContainer.SetLayerRecursively(LayerMask.NameToLayer("UI"));

            currentMachine.Enter();
        }

        protected override void AfterExitTransitionCompleted()
        {
            machinesContainer.SetLayerRecursively(LayerMask.NameToLayer("Inactive Room"));
        }

        public void UseMachineButton()
        {
            // The button is disabled at once, so it cannot be pressed again during the exit
            // animations.
            useMachineButton.interactable = false;
            InterfaceManager.Instance.DisplayBackButton(false);

            exitAnimations.ForEach(x => x.Exit(this));

            if (TutorialManager.IsTutorialInProgress)
            {
                // The tutorial always gives the hero whose id matches ArcherId, marks it as new,
                // and charges the normal unlock cost.
                unlockedHero = ResourcesManager.GetAllPlayers().Where(x => x.id == TutorialManager.Instance.ArcherId).First();
                unlockedHeroIsNew = true;

                currentMachine.SpitOutToyboxAnimation();
                SaveManager.Instance.RemoveCoins(SaveManager.Instance.CostToUnlockNewCharacter, CoinSinkReason.TutorialHeroRaffle, "TutorialHeroRaffle");
                Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialCost);
            }
            else
            {
                GameAnalytics.NewDesignEvent("RaffleHeroPurchased");

                var unlockResult = SaveManager.Instance.UnlockNewRandomCharacter(true);
                unlockedHeroIsNew = true;

                // CannotAfford leaves unlockedHero as it was and starts no animation. An
                // already-owned hero is flagged as not new.
                switch (unlockResult.type)
                {
                    case PlayerUnlockResultType.CannotAfford:
                        break;
                    case PlayerUnlockResultType.OldCharacterUnlocked:
                    case PlayerUnlockResultType.NewCharacterUnlocked:
                        if (unlockResult.type == PlayerUnlockResultType.OldCharacterUnlocked)
                        {
                            unlockedHeroIsNew = false;
                        }
                        unlockedHero = unlockResult.player;
                        currentMachine.SpitOutToyboxAnimation();
                        break;
                    default:
                        break;
                }

                // The analytics label depends on the screen the player came from: start of run, a
                // previous unlock, or game-over actions. Any other screen gives "unknown".
                string unlock = "unknown";
                if (InterfaceManager.Instance.PreviousScreen.type == InterfaceScreenType.StartOfRun)
                {
                    unlock = "start";
                } 
                else if (InterfaceManager.Instance.PreviousScreen.type == InterfaceScreenType.CharacterUnlocked)
                {
                    unlock = "again";
                }
                else if (InterfaceManager.Instance.PreviousScreen.type == InterfaceScreenType.GameOverActions)
                {
                    unlock = "end";
                }
                Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventGachaCost, unlock);
            }
        }

        void ToyboxOpened()
        {
            InterfaceManager.Instance.FlashWhite();
            // Through CoAnimator.Callback with 0.05, this shortens this screen's exit and its
            // children's enter animations to 0.05 each, then moves to the unlock screen with the
            // hero chosen in UseMachineButton.
            CoAnimator.Callback(() =>
            {
                overrideExitDuration = 0.05f;
                GetComponentsInChildren<AnimateInterfacePosition>().ForEach(x => x.overrideEnterDuration = 0.05f);
                GetComponentsInChildren<AnimateInterfaceAlpha>().ForEach(x => x.overrideEnterDuration = 0.05f);

                InterfaceManager.Instance.TransitionToCharacterUnlock(unlockedHero.id, unlockedHeroIsNew, true);
            }, 0.05f);
        }

        void RefreshUseButton()
        {
            useMachineButton.interactable = SaveManager.Instance.CanAffordToUnlockCharacter;
            // The offerwall button is shown only outside the tutorial and only while an offerwall
            // is ready.
            offerwallButton.gameObject.SetActive(TutorialManager.IsTutorialInProgress == false && Yodo1Manager.Instance.IsOfferwallReady());
        }


        public void OfferwallButtonClick()
        {
            Yodo1Manager.Instance.ShowOfferwall();
            Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventClickWall, "Gacha");
        }

        public override void HandleEscape()
        {
            // Escape is ignored during the tutorial; otherwise it goes to the start-of-run screen.
            if (TutorialManager.IsTutorialInProgress == false)
            {
                InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.StartOfRun);
            }
        }
    }
