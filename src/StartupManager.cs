using UnityEngine;

/// <summary>
/// Sets the game up for a new run behind the start screen: the hero chosen in the save stands
/// ready where runs begin, and the run's coin count starts from zero. The start screen does this
/// each time before it enters, and the save does it again after a reset changed the heroes.
/// </summary>
public class StartupManager : Singleton<StartupManager>
{
	/// <summary>Where the hero stands before the run begins.</summary>
	[SerializeField]
	private Transform heroStart;

	public void Reset()
	{
		SaveManager.Instance.ResetCoinsThisRun();
		Player hero = PlayerManager.Instance.SpawnPlayer(heroStart);
		if (hero != null)
		{
			Debug.Log("Ready to start a run with " + hero.id);
		}
	}
}
