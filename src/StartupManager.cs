using UnityEngine;

/// <summary>
/// Sets the game up for a new run behind the start screen: the dungeon is built anew, its starting
/// room with the run's hero at the entrance, and the run's coin count starts from
/// zero. The start screen does this each time before it enters, and the save does it again after a
/// reset changed the heroes.
/// </summary>
public class StartupManager : Singleton<StartupManager>
{
	public void Reset()
	{
		SaveManager.Instance.ResetCoinsThisRun();
		Singleton<LevelDirector>.Instance.Reset(false);
		Player hero = PlayerManager.Instance.CurrentPlayer;
		if (hero != null)
		{
			Debug.Log("Ready to start a run with " + hero.id);
		}
	}
}
