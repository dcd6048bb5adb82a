using UnityEngine;
using Xunit;

/// <summary>
/// The scene's look: a room's theme once it is active, and the shaders that follow the quality.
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
	public void TheQualityLevelSwapsTheMaterialsShaders()
	{
		Boot();
		var material = AmbientEffectsManager.Instance.DefaultEnvironmentTheme.TileAndWallsMaterial;

		QualityManager.Instance.SetQualityLevel(RentenorDungeon.QualityLevel.Fast);
		Assert.Equal("Voxel Fast", material.GetMaterial().shader.name);
		QualityManager.Instance.SetQualityLevel(RentenorDungeon.QualityLevel.Extra);
		Assert.Equal("Voxel Extra", material.GetMaterial().shader.name);
	}
}
