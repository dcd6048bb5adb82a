/*
 * Builds a developer cheat panel: entering pauses the game and lays out one tab button per cheat
 * group, and picking a tab fills the button area with that group's cheats. Each cheat button is
 * either a one-shot data action (coins, levels, resets, quests, difficulty) or an on/off switch
 * whose icon mirrors CheatsManager. The last opened tab is kept in PlayerPrefs, so the panel
 * reopens on it, and the saved time scale is restored once the exit transition completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// This screen is a set of developer cheat buttons for testing
/// </summary>
public class CheatsInterfaceScreen : InterfaceScreen
{
    /// <summary>
    /// PlayerPrefs key holding the name of the last opened tab.
    /// </summary>
    private const string CHEAT_TAB = "CHEAT_TAB";

    [SerializeField]
    private Transform tabContainer;
    [SerializeField]
    private Transform buttonContainer;

    [SerializeField]
    private Sprite unselectedSprite;
    [SerializeField]
    private Sprite selectedSprite;
    [SerializeField]
    private Sprite toggleSprite;

    /// <summary>
    /// Maps a tab name to the enum names of its cheats; built once on the first Setup and kept
    /// while the screen object lives. Tab names are also the GameObject names of the tab buttons,
    /// which OnTabButtonClicked uses as the lookup key.
    /// </summary>
    private Dictionary<string, List<string>> allCheats;
    private List<RentenorButton> allTabButtons = new List<RentenorButton>();
    
    /// <summary>
    /// -1 means Enter has not stored a time scale yet, so AfterExitTransitionCompleted leaves
    /// Time.timeScale alone in that case.
    /// </summary>
    private float timeScale = -1f;
    
    public override void Enter()
    {
        base.Enter();
        // The previous scale is saved before pausing so it can be put back on exit.
        timeScale = Time.timeScale;
        Time.timeScale = 0f;
        Setup();
    }

    private void Setup()
    {
        if (!Application.isPlaying)
        {
            return;
        }


        // Buttons from the previous visit are removed first; without this every Enter would add
        // another full set of tabs.
        allTabButtons.Clear();
        DalritoHelper.DestroyChildren(tabContainer);
        DalritoHelper.DestroyChildren(buttonContainer);

        if (allCheats == null)
        {
            allCheats = new Dictionary<string, List<string>>();
            List<string> data = null;

            // Entries are enum names from ToString so Enum.Parse can turn them back. The "Data"
            // tab holds CheatDataModifyType names and every other tab holds CheatSwitchType names;
            // OnTabButtonClicked depends on that split.
            data = new List<string>();
            data.Add(CheatDataModifyType.AddDifficulty.ToString());
            data.Add(CheatDataModifyType.Add1000Coins.ToString());
            data.Add(CheatDataModifyType.ResetCoins.ToString());
            data.Add(CheatDataModifyType.AddLevel.ToString());
            data.Add(CheatDataModifyType.ResetCloud.ToString());
            data.Add(CheatDataModifyType.ResetData.ToString());
            data.Add(CheatDataModifyType.ResetCheat.ToString());
            data.Add(CheatDataModifyType.ClearQuest.ToString());
            allCheats.Add("Data", data);

            data = new List<string>();
            data.Add(CheatSwitchType.NoTutorial.ToString());
            data.Add(CheatSwitchType.BossSequence.ToString());
            data.Add(CheatSwitchType.OneHitKill.ToString());
            data.Add(CheatSwitchType.NoDamage.ToString());
            data.Add(CheatSwitchType.CheckTheme.ToString());
            data.Add(CheatSwitchType.CloudNotice.ToString());
            data.Add(CheatSwitchType.FullUpgrade.ToString());
            allCheats.Add("Game", data);

            data = new List<string>();
            data.Add(CheatSwitchType.NoCollapse.ToString());
            data.Add(CheatSwitchType.ShowFragment.ToString());
            data.Add(CheatSwitchType.CustomDifficulty.ToString());
            data.Add(CheatSwitchType.NoSecret.ToString());
            allCheats.Add("Room", data);

            data = new List<string>();
            data.Add(CheatSwitchType.QuickQuest.ToString());
            data.Add(CheatSwitchType.QuestSequence.ToString());
            allCheats.Add("Quest", data);

            data = new List<string>();
            data.Add(CheatSwitchType.UnlockAllHeros.ToString());
            data.Add(CheatSwitchType.NoPay.ToString());
            data.Add(CheatSwitchType.AdPass.ToString());
            data.Add(CheatSwitchType.AdNoWait.ToString());
            data.Add(CheatSwitchType.QuickGift.ToString());
            data.Add(CheatSwitchType.GiftHero.ToString());
            data.Add(CheatSwitchType.SameGacha.ToString());
            allCheats.Add("AD&Store", data);
            data = new List<string>();
            data.Add(CheatSwitchType.QuickAnimation.ToString());
            data.Add(CheatSwitchType.QuickNotice.ToString());
            allCheats.Add("Others", data);
        }

        // Empty means no tab has been remembered yet.
        string targetTab = string.Empty;

        if (PlayerPrefs.HasKey(CHEAT_TAB))
        {
            targetTab = PlayerPrefs.GetString(CHEAT_TAB);
        }
        
        allCheats.ForEach(delegate (KeyValuePair<string, List<string>> pair)
        {
            // The GameObject takes the tab name, which later becomes both the dictionary key and
            // the value saved to PlayerPrefs.
            RentenorButton button = new GameObject(pair.Key, typeof(RentenorButton)).GetComponent<RentenorButton>();
            button.rectTransform.AttachTo(tabContainer, true, true);
            button.UnlocalizedTitle = pair.Key;
            button.layoutElement.preferredWidth = 120;
            button.layoutElement.preferredHeight = 35;
            button.TextSize = RentenorTextSize.Small;
            button.Transparent = true;
            button.DarkColorForTransparent = true;
            button.onClick.AddListener(delegate { OnTabButtonClicked(button); });

            // && binds tighter than ||, so this opens the saved tab, or, when nothing is saved,
            // the first button enumerated while the list is still empty. A saved name that matches
            // no tab opens none. The call comes before Add, so the size reset inside
            // OnTabButtonClicked skips this button and its Normal size stays.
            if (targetTab == button.name || targetTab == string.Empty && allTabButtons.Count == 0)
            {
                OnTabButtonClicked(button);
            }
            allTabButtons.Add(button);
            // The text's preferred width is read at the end of the frame, after the text has laid
            // out; 20 adds padding around the label, and 120 is only the width until then.
            CoAnimator.CallbackAtEndOfFrame(delegate
            {
                button.layoutElement.preferredWidth = button.RentenorText.TextMesh.preferredWidth + 20;
            });
        });

    }

    protected override void AfterExitTransitionCompleted()
    {
        if (Application.isPlaying)
        {
            DalritoHelper.DestroyChildren(tabContainer);
            DalritoHelper.DestroyChildren(buttonContainer);
            allTabButtons.Clear();

            // Restores the scale saved in Enter, undoing the pause.
            if (timeScale >= 0)
            {
                Time.timeScale = timeScale;
            }
        }
        base.AfterExitTransitionCompleted();
    }

    private void OnTabButtonClicked(RentenorButton button)
    {
        // clear all tabs
        allTabButtons.ForEach(btn => btn.TextSize = RentenorTextSize.Small);
        // Every tab is set back to Small first, so only the chosen tab shows Normal size.
        button.TextSize = RentenorTextSize.Normal;

        // Remembered so the next Setup reopens this tab.
        PlayerPrefs.SetString(CHEAT_TAB, button.name);
        
        // The previous tab's cheat buttons are removed before this tab's are built.
        DalritoHelper.DestroyChildren(buttonContainer);
        allCheats[button.name].ForEach(delegate (string key)
        {

            RentenorButton btn = new GameObject(key, typeof(RentenorButton)).GetComponent<RentenorButton>();
            btn.rectTransform.AttachTo(buttonContainer, true, true);
            btn.UnlocalizedTitle = key;
            btn.TextSize = RentenorTextSize.Small;
            btn.layoutElement.preferredHeight = 40;
            // button press events need their own captured values, so closures are defined per button
            if (button.name == "Data")
            {
                // Parsing cannot fail for shown entries, because each key came from the same
                // enum's ToString.
                var type = (CheatDataModifyType)Enum.Parse(typeof(CheatDataModifyType), key);
                // a cheat data modify button
                // button appearance is set by button styles
                btn.IconSprite = toggleSprite;
                btn.onClick.AddListener(delegate { CheatValueButtonClicked(type, btn); });
            }
            else
            {
                var type = (CheatSwitchType)Enum.Parse(typeof(CheatSwitchType), key);
                // a boolean switch cheat button
                // button appearance is set by button styles
                btn.IconSprite = CheatsManager.GetSwitch(type) ? selectedSprite : unselectedSprite;
                btn.onClick.AddListener(delegate { CheatSwitchButtonClicked(type, btn); });
            }
        });
   }
    
    private void CheatSwitchButtonClicked(CheatSwitchType key, RentenorButton button)
    {
        // Flips the switch, then reads it back so the icon matches what CheatsManager actually
        // holds.
        CheatsManager.SetSwitch(key, !CheatsManager.GetSwitch(key));
        button.IconSprite = CheatsManager.GetSwitch(key) ? selectedSprite : unselectedSprite;
    }

    private void CheatValueButtonClicked(CheatDataModifyType key, RentenorButton button)
    {
        switch (key)
        {
            case CheatDataModifyType.ResetData:
                // Wipes every PlayerPrefs key, including the remembered tab, deletes the save file
                // and quits the app.
                PlayerPrefs.DeleteAll();
                File.Delete(SaveManager.Instance.SaveDataPath);
                Application.Quit();
                break;
            case CheatDataModifyType.ResetCheat:
                // Turns every CheatSwitchType off, not only those listed on the tabs.
                foreach (CheatSwitchType cheatType in Enum.GetValues(typeof(CheatSwitchType)))
                {
                    CheatsManager.SetSwitch(cheatType, false);
                }
                ShowToast("Current Coins : " + SaveManager.Instance.Coins);
                break;
            case CheatDataModifyType.Add1000Coins:
                SaveManager.Instance.AddCoins(1000, CoinSourceReason.Cheating, "Yodo1Cheat");
                ShowToast("Current Coins : " + SaveManager.Instance.Coins);
                break;
            case CheatDataModifyType.ResetCoins:
                // Removing the whole current balance brings the coin count to zero.
                SaveManager.Instance.RemoveCoins(SaveManager.Instance.Coins, CoinSinkReason.Cheating, "Yodo1Cheat");
                ShowToast("Current Coins : " + SaveManager.Instance.Coins);
                break;
            case CheatDataModifyType.AddLevel:
                // Adds the number of keys that the current level's quest data needs.
                SaveManager.Instance.AddLevelKeys(QuestsManager.GetQuestLevelData(SaveManager.Instance.Level).NeedKeys);
                ShowToast("Current Level : " + SaveManager.Instance.Level);
                break;
            case CheatDataModifyType.ResetCloud:
                // Saves an empty string to the cloud; on success the local save file is deleted
                // and the app quits after a 0.5 second delay, otherwise a login toast is shown.
                Yodo1Manager.Instance.SaveGameToCloud(string.Empty, delegate(bool success)
                {
                    if (success)
                    {
                        ShowToast("Cloud data reset successfull");
                        CoAnimator.Callback(delegate
                        {
                            File.Delete(SaveManager.Instance.SaveDataPath);
                            Application.Quit();
                        }, 0.5f, true);
                    }
                    else
                    {
                        ShowToast("Need login");
                    }
                });
                break;
            case CheatDataModifyType.ClearQuest:
                // special check move to index 0 for next quest
                if (!CheatsManager.GetSwitch(CheatSwitchType.QuestSequence))
                {
                    CheatsManager.SetValue(CheatValueType.QuestSequenceIndex, 0);
                }
                QuestsManager.ResetQuests(true);
                InterfaceManager.Instance.ShowConfirmDialog(InterfaceManager.Instance.GetLocalizedString("quest_dialog_title", false), delegate
                {
                    InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.Quests);
                    InterfaceManager.Instance.HideDialog(false);
                });
                break;
            case CheatDataModifyType.AddDifficulty:
                CheatsManager.GetValue(CheatValueType.RoomDifficultyIndex, 10, 60);
                ShowToast("Current Difficulty : " + CheatsManager.GetValue(CheatValueType.RoomDifficultyIndex, 0, -1));
                break;
        }
    }

    private void ShowToast(string message)
    {
        Yodo1Manager.Instance.ShowToast(message);
    }

    public void CloseButtonClicked()
    {
        // Returns to whichever screen was open before this one; HandleEscape does the same, and
        // the time scale comes back in AfterExitTransitionCompleted.
        InterfaceManager.Instance.TransitionToScreen(InterfaceManager.Instance.PreviousScreen);
    }

    public override void HandleEscape()
    {
        CloseButtonClicked();
    }
}
