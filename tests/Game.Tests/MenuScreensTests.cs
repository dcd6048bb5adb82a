/*
 * Drives the options, language, cheat, pause, help and credits screens of a booted program, then
 * checks the state each change leaves in the save, the managers or the on-screen texts. Open moves
 * to a screen type, runs 60 frames so the transition can finish, and casts the current screen to
 * the expected class. Click finds an active button by object name, raises its click handler as a
 * tap would, and runs 10 frames. Restart checks that a setting is read back from the same save
 * folder on a second start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu screens as the scene holds them: each handler pressed as a tap presses it, then the
/// state it must change.
/// </summary>
public class MenuScreensTests : GameTestBase
{
	InterfaceManager Interface { get { return InterfaceManager.Instance; } }

	T Open<T>(InterfaceScreenType type) where T : InterfaceScreen
	{
		Interface.TransitionToScreenType(type);
		EngineLoop.RunFrames(60);
		Assert.Equal(type, Interface.CurrentScreen.type);
		return (T)Interface.CurrentScreen;
	}

	/// <summary>
	/// GameObject.Find only finds active objects, so the button must be showing; the click is
	/// raised with null event data.
	/// </summary>
	static void Click(string buttonName)
	{
		GameObject.Find(buttonName).GetComponent<RentenorButton>().OnPointerClick(null);
		EngineLoop.RunFrames(10);
	}

	[Fact]
	public void AChosenLanguageShowsInEveryTextAndIsReadBackOnASecondStart()
	{
		Boot();
		Open<OptionsInterfaceScreen>(InterfaceScreenType.Options);
		// Both buttons are found while the options screen is active, so their texts can still be
		// read after moving to the language screen.
		var login = GameObject.Find("loginButton").GetComponent<RentenorButton>();
		var language = GameObject.Find("languageButton").GetComponent<RentenorButton>();
		Open<LanguageSelectInterfaceScreen>(InterfaceScreenType.LanguageSelect);

		Click("ChineseSimplified button");

		Assert.Equal(SystemLanguage.ChineseSimplified, Interface.CurrentLanguage);
		Assert.Equal("登录", login.RentenorText.TextMesh.text);
		Assert.Equal("简体中文", language.RentenorText.TextMesh.text);
		Assert.True(GameObject.Find("ChineseSimplified button").GetComponent<TogglableRentenorButton>().Selected);
		Assert.False(GameObject.Find("English button").GetComponent<TogglableRentenorButton>().Selected);
		Restart();
		Assert.Equal(SystemLanguage.ChineseSimplified, Interface.CurrentLanguage);
	}

	[Fact]
	public void MutedMusicIsSavedAndMutedAgainOnASecondStart()
	{
		Boot();
		Open<OptionsInterfaceScreen>(InterfaceScreenType.Options).ToggleMuteMusic();
		Assert.True(AudioManager.Instance.MutedAmbience);

		Restart();
		Assert.True(AudioManager.Instance.MutedAmbience);
		Assert.True(SaveManager.Instance.optionSettings.mutedMusic);
	}

	[Fact]
	public void QualityCyclesFromTheDevicesLevelAndIsSaved()
	{
		Boot();
		var options = Open<OptionsInterfaceScreen>(InterfaceScreenType.Options);
		// A fresh save starts at AutoDetermine, and one toggle from there gives Fast, both in the
		// save and in the program's quality level.
		Assert.Equal(QualityOptionSetting.AutoDetermine, SaveManager.Instance.optionSettings.quality);

		options.ToggleQuality();

		Assert.Equal(QualityOptionSetting.Fast, SaveManager.Instance.optionSettings.quality);
		Assert.Equal(RentenorDungeon.QualityLevel.Fast, QualityManager.QualityLevel);
		Assert.Equal("Voxel Fast", AmbientEffectsManager.Instance.DefaultEnvironmentTheme.TileAndWallsMaterial.GetMaterial().shader.name);
		// The starting room's theme is painted again with the new shaders.
		Assert.Equal("Voxel Fast", AmbientEffectsManager.Instance.SrcTilesAndWallsMaterial.shader.name);
	}

	[Fact]
	public void RecordingShowsOffWhereThePlatformCannotRecord()
	{
		Boot();
		Open<OptionsInterfaceScreen>(InterfaceScreenType.Options).ToggleRecording();

		Assert.False(RecordingManager.EnabledRecording);
		Assert.Equal("recordingOff", GameObject.Find("recordingButton").GetComponent<RentenorButton>().IconSprite.name);
	}

	[Fact]
	public void ATextWhoseOverrideFontIsDestroyedShowsTheLanguagesFont()
	{
		Boot();
		var text = Interface.CurrentScreen.GetComponentInChildren<RentenorText>();
		var font = new TMPro.TMP_FontAsset();
		text.OverrideFontAsset = font;
		Assert.Same(font, text.TextMesh.font);

		// Setting Prefix makes the text refresh. With its override font destroyed, the text falls
		// back to the current language's font.
		Object.DestroyImmediate(font);
		text.Prefix = string.Empty;
		Assert.Same(Interface.GetCurrentLanguageFont(), text.TextMesh.font);
	}

	[Fact]
	public void RestoringPurchasesWithTheUnpaidStoreGrantsNothing()
	{
		Boot();
		Open<OptionsInterfaceScreen>(InterfaceScreenType.Options).RestorePurchases();
		EngineLoop.RunFrames(10);

		Assert.Contains(Debug.Lines, l => l.Contains("No purchases to restore."));
		Assert.False(SaveManager.Instance.GetPurchasePackage("pirate_pack").purchased);
		Assert.False(SaveManager.Instance.IsHeroUnlocked("pirate"));
	}

	[Fact]
	public void LoginThenLogoutAfterASync()
	{
		Boot();
		var options = Open<OptionsInterfaceScreen>(InterfaceScreenType.Options);
		// The first call signs in. The second opens a dialog, and once that is confirmed the
		// sign-out happens within 3 seconds after a logged data sync.
		options.UserLoginOrLogout();
		EngineLoop.RunFrames(10);
		Assert.True(Yodo1Manager.Instance.UserIsSignedIn());
		Assert.Equal("Sign out", GameObject.Find("loginButton").GetComponent<RentenorButton>().RentenorText.TextMesh.text);

		options.UserLoginOrLogout();
		EngineLoop.RunFrames(30);
		Interface.GetComponentInChildren<DialogOverlay>().Confirm();
		EngineLoop.Run(3);

		Assert.False(Yodo1Manager.Instance.UserIsSignedIn());
		Assert.Contains(Debug.Lines, l => l.StartsWith("[Log] Data sync"));
	}

	[Fact]
	public void HelpOpensTheTipAndTheBackKeyReturns()
	{
		Boot();
		Open<OptionsInterfaceScreen>(InterfaceScreenType.Options).ShowHelp();
		EngineLoop.RunFrames(60);

		var tip = Assert.IsType<TipInterfaceScreen>(Interface.CurrentScreen);
		Assert.Equal("Help", tip.GetComponentsInChildren<RentenorText>().First().TextMesh.text);
		tip.HandleEscape();
		EngineLoop.RunFrames(60);
		Assert.Equal(InterfaceScreenType.Options, Interface.CurrentScreen.type);
	}

	[Fact]
	public void BackReturnsAlongTheWayThePlayerCameAndLeavesCreditsByTheBackButton()
	{
		Boot();
		var start = Interface.CurrentScreen;
		Open<OptionsInterfaceScreen>(InterfaceScreenType.Options);
		Open<LanguageSelectInterfaceScreen>(InterfaceScreenType.LanguageSelect);

		// Two back-key presses undo the two transitions in reverse order, ending on the same
		// screen object that was shown after boot.
		Taps.Run(new[] { "0 key Escape", "2 key Escape" }, 4);
		Assert.Same(start, Interface.CurrentScreen);

		Open<OptionsInterfaceScreen>(InterfaceScreenType.Options);
		Open<InterfaceScreen>(InterfaceScreenType.Credits);
		Assert.Equal(1, Interface.transform.Find("backButton").GetComponent<CanvasGroup>().alpha);
		Taps.Run(new[] { "0 key Escape" }, 2);
		Assert.Equal(InterfaceScreenType.Options, Interface.CurrentScreen.type);
	}

	[Fact]
	public void ThePauseCountdownReturnsToGameplayAndRestoresTime()
	{
		Boot();
		Open<InterfaceScreen>(InterfaceScreenType.Gameplay);
		Open<PauseInterfaceScreen>(InterfaceScreenType.PauseGameplay);
		Assert.Equal(0f, Time.timeScale);

		// The pause screen sets timeScale to 0, yet its countdown finishes within 4 seconds. It
		// then returns to gameplay with timeScale 1 and movement allowed.
		EngineLoop.Run(4);

		Assert.Equal(InterfaceScreenType.Gameplay, Interface.CurrentScreen.type);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Interface.PlayerCanMove);
	}

	[Fact]
	public void ACheatSwitchIsShownButDoesNotMakeAPurchaseFree()
	{
		Boot();
		Open<CheatsInterfaceScreen>(InterfaceScreenType.Cheat);
		Assert.Equal(0f, Time.timeScale);
		Click("AD&Store");
		Click("NoPay");

		// The switch is kept, but a build without cheats shows and takes it as off.
		Assert.Equal(1, PlayerPrefs.GetInt("CheatSwitch_NoPay"));
		// The switch is stored as 1, but its icon shows unselected, and a store purchase reports
		// not paid and leaves the hero locked.
		Assert.Equal("unselectedSprite", GameObject.Find("NoPay").GetComponent<RentenorButton>().IconSprite.name);
		bool? paid = null;
		CollusionManager.Instance.onPurchaseResult += (id, ok) => paid = ok;
		Yodo1Manager.Instance.Purchase("player_pirate");
		EngineLoop.RunFrames(5);
		Assert.False(paid);
		Assert.False(SaveManager.Instance.IsHeroUnlocked("pirate"));
	}
}
