/*
 * Keeps a grid spawner's editor-side state in step with the room data it belongs to. In edit mode,
 * Update compares the current transform and settings against the values recorded at the last
 * reset, marks needsSaving on any difference, and then asks the RoomFragment found among its
 * parents to save. LoadData applies a GridObjectSpawnerData snapshot, adding, updating or removing
 * the optional attack-timer and wireless components to match it. GetData builds the reverse
 * snapshot from the current transform and components. ResetRecords runs after Awake and after
 * every load, so that those values are not later taken for edits.
 */
using UnityEngine;
using System.Collections.Generic;

[SelectionBase]
[ExecuteInEditMode]
[RequireComponent(typeof(SnapToGrid))]
public class GridObjectSpawner : MonoBehaviour
{
	public GridObjectType type;
	public GameObjectList spawnableOptions;
	public GridObject customSpawnable;
	[HideInInspector] public bool needsSaving;
	[HideInInspector] public Color? overwriteGizmoColor;
	
	/// <summary>
	/// Kept across loads and saves; Awake only generates a new GUID when this is null or empty, so
	/// a loaded id is never replaced.
	/// </summary>
	[HideInInspector] public string id;
	
	private GameObject currentPrefab;
	
	private Transform currentGhost;
	
	private Color? prevOverwriteColor;
	
	private Vector3 lastPos;
	private Quaternion lastRot;
	private float lastChance;
	private GridObjectType lastType;
	private GridObject lastCustomSpawnable;
	private GameObjectList lastSpawnableOptions;

	/// <summary>
	/// Maps each renderer to the material it had before tinting, so RecolorGhost can put it back
	/// when overwriteGizmoColor is cleared.
	/// </summary>
	private Dictionary<Renderer, Material> originalMaterials = new Dictionary<Renderer, Material>();
	
	/// <summary>
	/// Monster spawners are always generic; Treasure spawners are generic only while no option list
	/// is assigned; every other type is not.
	/// </summary>
	public bool isGeneric
	{
		get { return type == GridObjectType.Monster || (type == GridObjectType.Treasure && spawnableOptions == null); }
	}
	
	
	void Awake()
	{
		if (string.IsNullOrEmpty(id))
			id = System.Guid.NewGuid().ToString();
		
		// Children are removed from the last index down: DestroyImmediate detaches each child at
		// once, so counting upward would skip every other one.
		for (int i = transform.childCount - 1; i >= 0; i--)
			DestroyImmediate(transform.GetChild(i).gameObject);
		
		ResetRecords();
	}
	
	
	/// <summary>
	/// Position is recorded as local and rotation as world, matching how Update compares them; any
	/// value changed here is not reported as an edit.
	/// </summary>
	void ResetRecords()
	{
		lastType = type;
		lastCustomSpawnable = customSpawnable;
		lastSpawnableOptions = spawnableOptions;
		lastPos = transform.localPosition;
		lastRot = transform.rotation;
	}
	
	
	void Start()
	{
		RedrawGhost();
	}
	
	
	/// <summary>
	/// Every check runs before the save, so several changes in one frame cause only one SaveData
	/// call. If no RoomFragment is found, the flag is still cleared and the change is not retried.
	/// </summary>
	public void Update()
	{
		if (!Application.isPlaying)
		{
			// Check if we need to redraw based on changed options.
			if (prevOverwriteColor != overwriteGizmoColor)
			{
				prevOverwriteColor = overwriteGizmoColor;
				RecolorGhost();
				needsSaving = true;
			}
			
			if (lastPos != transform.localPosition)
			{
				lastPos = transform.localPosition;
				needsSaving = true;
			}
			
			if (lastRot != transform.rotation)
			{
				lastRot = transform.rotation;
				needsSaving = true;
			}
			
			if (lastType != type)
			{
				lastType = type;
				needsSaving = true;
				RedrawGhost();
			}
			
			if (lastCustomSpawnable != customSpawnable)
			{
				lastCustomSpawnable = customSpawnable;
				needsSaving = true;
				RedrawGhost();
			}
			
			if (lastSpawnableOptions != spawnableOptions)
			{
				lastSpawnableOptions = spawnableOptions;
				needsSaving = true;
				RedrawGhost();
			}
			
			// Finally, check for any option that needs re-saving.
			if (needsSaving)
			{
				RoomFragment room = DalritoHelper.GetComponentInParents<RoomFragment>(this);
				
				if (room)
					room.SaveData(true);
				
				needsSaving = false;
			}
		}
	}
	
	
	void RedrawGhost()
	{
		if (Application.isPlaying)
			return;
	}
	
	void DrawPrefab(GameObject newGhost)
	{
		if (Application.isPlaying)
			return;
		
		originalMaterials.Clear();
		if (currentGhost != null)
		{
			DestroyImmediate(currentGhost.gameObject);
			
			for (int i = transform.childCount - 1; i >= 0; i--)
				DestroyImmediate(transform.GetChild(i).gameObject);
		}
		
		currentPrefab = newGhost;
		currentGhost = new GameObject("Spawn Ghost").transform;
		currentGhost.gameObject.AddComponent<FollowInEditor>().target = transform;
		currentGhost.gameObject.AddComponent<SnapToGrid>();
		
		Transform actualGhost = DalritoHelper.Instantiate<Transform>(newGhost.transform, currentGhost, true, true, true);
		
		foreach (Behaviour item in actualGhost.GetComponentsInChildren<Behaviour>())
			item.enabled = false;
		
		
		foreach (Renderer renderer in actualGhost.GetComponentsInChildren<Renderer>())
			originalMaterials.Add(renderer, renderer.sharedMaterial);
		
		currentGhost.gameObject.AddComponent(typeof(DestroyOnLoad));
		currentGhost.name = "Spawner Ghost!";
		currentGhost.gameObject.hideFlags = HideFlags.HideInHierarchy;
		
		currentGhost.SetLayerRecursively(LayerMask.NameToLayer("EditorShit"));
		
		RecolorGhost();
	}


	/// <summary>
	/// With an override colour, each renderer gets its own new Material copied from its current
	/// one, so the shared asset keeps its colour. Without one, recorded materials are restored, and
	/// renderers missing from the map are left as they are.
	/// </summary>
	void RecolorGhost()
	{
		if (currentGhost == null)
			return;
		
		Renderer[] renderers = currentGhost.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer renderer in renderers)
		{
			if (overwriteGizmoColor != null)
			{
				Material gizmoMat = new Material(renderer.sharedMaterial);
				gizmoMat.color = (Color)overwriteGizmoColor;
				renderer.sharedMaterial = gizmoMat;
			}
			else if (originalMaterials.ContainsKey(renderer))
				renderer.sharedMaterial = originalMaterials[renderer];
		}
	}
	
	/// <summary>
	/// Uses only the local x and z; the height is dropped.
	/// </summary>
	public IntVector2 GetGridPosFromPosition()
	{
		return transform.localPosition.ToIntVector2XZ();
	}
	
	public void LoadData(GridObjectSpawnerData data)
	{
		id = data.id;
		type = data.type;
		// The saved position holds two values, x then z, and the height is always set to 0.
		transform.localPosition = new Vector3(data.position[0], 0, data.position[1]);
		transform.rotation = Quaternion.Euler(data.rotation[0], data.rotation[1], data.rotation[2]);
		
		spawnableOptions = data.GetSpawnableList();
		customSpawnable = data.GetCustomSpawnable();
		
		// Each of the three optional components follows the same rule: null data removes an
		// existing component, and non-null data adds one if it is missing and then loads into it.
		CustomAttackTimer customAttackTimer = GetComponent<CustomAttackTimer>();
		if (data.customAttackTimerData == null)
		{
			if (customAttackTimer != null)
				Destroy(customAttackTimer);
		}
		else
		{
			if (customAttackTimer == null)
				customAttackTimer = gameObject.AddComponent<CustomAttackTimer>();
			customAttackTimer.LoadData(data.customAttackTimerData);
		}
		
		CustomWirelessBroadcaster customBroadcaster = GetComponent<CustomWirelessBroadcaster>();
		if (data.customBroadcasterData == null)
		{
			if (customBroadcaster != null)
				Destroy(customBroadcaster);
		}
		else
		{
			if (customBroadcaster == null)
				customBroadcaster = gameObject.AddComponent<CustomWirelessBroadcaster>();
			customBroadcaster.LoadData(data.customBroadcasterData);
		}
		
		CustomWirelessReceiver customReceiver = GetComponent<CustomWirelessReceiver>();
		if (data.customReceiverData == null)
		{
			if (customReceiver != null)
				Destroy(customReceiver);
		}
		else
		{
			if (customReceiver == null)
				customReceiver = gameObject.AddComponent<CustomWirelessReceiver>();
			customReceiver.LoadData(data.customReceiverData);
		}
		
		// Runs last, so the next edit-mode Update sees the loaded values as unchanged and does not
		// save again straight away.
		ResetRecords();
	}
	
	
	public GridObjectSpawnerData GetData()
	{
		CustomAttackTimer customAttackTimer = GetComponent<CustomAttackTimer>();
		CustomWirelessBroadcaster customBroadcaster = GetComponent<CustomWirelessBroadcaster>();
		CustomWirelessReceiver customReceiver = GetComponent<CustomWirelessReceiver>();
		CustomAttackTimerData attackTimerData = customAttackTimer != null ? customAttackTimer.GetData() : null;
		WirelessBroadcasterData broadcasterData = customBroadcaster != null ? customBroadcaster.GetData() : null;
		WirelessReceiverData receiverData = customReceiver != null ? customReceiver.GetData() : null;
		
		// Angles are rounded to whole degrees before saving, e.g. a yaw of 89.9996 is stored as
		// 90.
		Vector3 intRotation = new Vector3(Mathf.RoundToInt(transform.rotation.eulerAngles.x),
			Mathf.RoundToInt(transform.rotation.eulerAngles.y),
			Mathf.RoundToInt(transform.rotation.eulerAngles.z));
		
		return new GridObjectSpawnerData(id, GetGridPosFromPosition(), intRotation, type, isGeneric, spawnableOptions, customSpawnable, attackTimerData, receiverData, broadcasterData);
	}
}
