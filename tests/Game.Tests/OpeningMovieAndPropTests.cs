/*
 * Tests components that are created directly, without booting the scene. They cover the opening
 * movie manager's play-once flag in PlayerPrefs and its single instance, a prop's spawn chance by
 * room number, and a prop's random tilt about one axis.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OpeningMovieAndPropTests : GameTestBase
{
	[Fact]
	public void OpeningMoviePlaysOnceAndIsRememberedInPlayerPrefs()
	{
		var manager = PlayMovieManager.Instance;
		Assert.False(manager.IsOpenningMoviePlayed());

		manager.PlayOpenningMovie();

		Assert.Contains(Debug.Lines, l => l.Contains("startCG.mp4"));
		Assert.True(manager.IsOpenningMoviePlayed());
		PlayerPrefs.Save();
		// The flag is read after the engine loop is reset, so it must survive that reset rather
		// than live only in the manager.
		EngineLoop.Reset();
		Assert.Equal(1, PlayerPrefs.GetInt("OpenningMoviePlayed"));
	}

	[Fact]
	public void PlayMovieManagerKeepsOneInstance()
	{
		var first = PlayMovieManager.Instance;
		var second = new GameObject("Another").AddComponent<PlayMovieManager>();
		// One step lets the second manager start up, and it destroys itself while the first stays
		// the instance.
		EngineLoop.Step();

		Assert.True(second == null);
		Assert.Same(first, PlayMovieManager.Instance);
	}

	[Fact]
	public void ChanceToSpawnIsOneWhenAlwaysAllowedAndFollowsTheCurveOtherwise()
	{
		var chance = new GameObject("Spawner").AddComponent<ChanceToSpawn>();
		chance.ChancePerRoomNumber = new RangedCurve(0.2f, 0.8f);

		// The chance is 0.2 at room 0, halfway (0.5) at room 30, and 0.8 from room 60 on,
		// including room 200. The third argument is the decimal precision.
		Assert.Equal(0.2f, chance.GetChanceToSpawnAtRoomNumber(0), 3);
		Assert.Equal(0.5f, chance.GetChanceToSpawnAtRoomNumber(30), 3);
		Assert.Equal(0.8f, chance.GetChanceToSpawnAtRoomNumber(60), 3);
		Assert.Equal(0.8f, chance.GetChanceToSpawnAtRoomNumber(200), 3);

		chance.alwaysAllowedToSpawn = true;
		Assert.Equal(1f, chance.GetChanceToSpawnAtRoomNumber(0));
	}

	[Fact]
	public void RandomRotationTiltsWithinItsMaximumAngle()
	{
		var go = new GameObject("Prop");
		var rotation = go.AddComponent<RandomRotation>();
		rotation.rotationDirection = Vector3.up;
		rotation.maximumAngle = 5;
		EngineLoop.Step();

		// A turn about the up axis (it stays up) of at most 5 degrees: w is the cosine of half the angle.
		Quaternion turn = go.transform.rotation;
		Assert.Equal(Vector3.up, turn * Vector3.up);
		Assert.True(turn.w >= Mathf.Cos(2.5f * Mathf.Deg2Rad), "rotation " + turn);
	}
}
