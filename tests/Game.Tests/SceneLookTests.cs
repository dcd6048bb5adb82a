/*
 * Checks that a reset room applies its theme's background colour, light intensity and ambience
 * clip, and that choosing a theme per block of rooms uses every theme without repeating
 * neighbours.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene's look: a room's theme once it is active, and the themes of the blocks of rooms.
/// </summary>
public class SceneLookTests : GameTestBase
{
	[Fact]
	public void AnActiveRoomShowsItsThemesColoursLightAndAmbience()
	{
		Boot();
		LevelDirector.Instance.Reset(false);
		EngineLoop.RunFrames(60);

		var ambience = AmbientEffectsManager.Instance;
		var theme = ambience.CurrentTheme;
		Assert.Equal("Dungeon", theme.id);
		Assert.Equal(theme.BackgroundColor, ambience.BackgroundColorCamera.backgroundColor);
		Assert.Equal(theme.DirecitonalLightIntensity, ambience.DirectionalLight.intensity);
		Assert.Same(theme.AmbienceLoop, SoundEffectManager.Instance.transform.Find("Ambience").GetComponent<AudioSource>().clip);
	}

	[Fact]
	public void EachBlockOfRoomsGetsAThemeOtherThanTheBlockBeforeItsAndEveryThemeComesUp()
	{
		Boot();
		var ambience = AmbientEffectsManager.Instance;
		// Two copies of the default theme give three distinct objects, so Distinct tells them
		// apart despite identical content.
		var themes = new[] { ambience.DefaultEnvironmentTheme, Object.Instantiate(ambience.DefaultEnvironmentTheme), Object.Instantiate(ambience.DefaultEnvironmentTheme) };
		ambience.EnvironmentThemes = themes;

		// Takes one room per block, spaced by the boss-room interval, across ten blocks.
		var blocks = Enumerable.Range(0, 10).Select(i => ambience.GetStandardEnvironment(i * LevelDirector.Instance.bossRoomsEveryXRooms)).ToList();

		// Sorting the distinct themes by their index in themes makes this equal only if all three
		// appear.
		Assert.Equal(themes, blocks.Distinct().OrderBy(t => System.Array.IndexOf(themes, t)));
		// Skip(1) zipped with the list pairs each block with the one before it.
		Assert.DoesNotContain(blocks.Skip(1).Zip(blocks), p => p.First == p.Second);
	}
}
