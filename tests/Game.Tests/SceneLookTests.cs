using UnityEngine;
using Xunit;

/// <summary>
/// The scene's look: a room's theme once it is active.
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
}
