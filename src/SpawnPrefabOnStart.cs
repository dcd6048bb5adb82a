using UnityEngine;

/// <summary>
/// Shows a copy of a prefab as its child (what an offer shows, if it has one); a new spawn replaces
/// the last.
/// </summary>
public class SpawnPrefabOnStart : MonoBehaviour
{
	private GameObject spawned;

	public void SpawnManual(GameObject prefab)
	{
		ClearSpawn();
		if (prefab != null)
		{
			spawned = Instantiate(prefab, transform);
		}
	}

	public void ClearSpawn()
	{
		if (spawned != null)
		{
			Destroy(spawned);
			spawned = null;
		}
	}
}
