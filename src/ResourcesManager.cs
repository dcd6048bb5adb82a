/*
 * Keeps one scene-wide ResourcesManager that, when play starts, reads the ResourceList JSON, loads
 * room fragment data and several asset kinds from Resources, and pre-instantiates the configured
 * number of copies of each spawnable poolable, reporting progress through onPoolProgress and
 * raising onPoolReady and onPoolPopulated. InstantiatePoolable hands out objects, reusing one from
 * the per-id type container when it has a child and otherwise creating one. PreparePoolable parks
 * a returned object in the Wait container and schedules PoolAllObjects, which moves waiting
 * objects into their type containers under the inactive Pool. PoolAllObjectsAndClearOverload trims
 * containers above their poolMax cap once population has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RentenorDungeon;
using UnityEngine.CrashLog;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

[ExecuteInEditMode]
public partial class ResourcesManager : MonoBehaviour
{
    /// <summary>
    /// How many items are loaded or spawned between yields in PopulatePool; each phase sets it
    /// again, so a rate of 20 spreads 200 spawns over 10 yields.
    /// </summary>
    int poolSpawnRate = 40;
    public Action onPoolPopulated;
    public Action onPoolReady;
    public Action<float> onPoolProgress;

    /// <summary>
    /// Asset lists created in Awake and filled by PopulatePool; they stay empty until population
    /// runs.
    /// </summary>
    internal List<PoolableObject> basePoolableObjects;
    internal List<GridObject> gridObjects;
    internal List<VFXObject> vfxObjects;
    internal List<EnvironmentTheme> environments;
    internal HashSet<GameObjectList> lists;

    /// <summary>
    /// Per-id cap on how many idle copies a type container keeps after clearing, taken from
    /// maxPoolAmount during loading or derived from container size by
    /// PoolAllObjectsAndClearOverload.
    /// </summary>
    internal Dictionary<string, int> poolMax = new Dictionary<string, int>();
    /// <summary>
    /// Per-id parent transform holding idle copies; InstantiatePoolable reuses its first child.
    /// </summary>
    internal Dictionary<string, Transform> poolTypeContainer = new Dictionary<string, Transform>();
    /// <summary>
    /// PopulatePool puts an empty list here for every GridObjectType before loading, so lookups by
    /// type find no key before that.
    /// </summary>
    internal Dictionary<GridObjectType, List<GridObject>> gridObjectTypesMapped = new Dictionary<GridObjectType, List<GridObject>>();

    /// <summary>
    /// True while PopulatePool runs; Start checks it with Populated so the coroutine is not started
    /// twice.
    /// </summary>
    internal bool populating;
    float poolStartTime;

    public List<RoomFragmentData> fragments;

    TextAsset resourceList;

    private static ResourcesManager _instance = null;

    public static ResourcesManager Instance
    {
        get
        {
            // The first access with no manager builds one; AddComponent runs Awake at once, which
            // registers the new component as the instance.
            if (_instance == null)
            {
                _instance = new GameObject("Resources Manager").AddComponent<ResourcesManager>();
                _instance.transform.position = new Vector3(0, 0, -100);
            }
            return _instance;
        }
    }

    public bool Populated { get; private set; }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        // A second manager removes its own GameObject; in edit mode DestroyImmediate is used
        // because Destroy is not allowed outside play mode.
        if (_instance != this)
        {
            if (Application.isPlaying)
            {
                Destroy(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
            return;
        }

        // DontDestroyOnLoad only works on root objects, so a manager nested under another object
        // stays with that hierarchy.
        if (transform.root == transform)
        {
            DontDestroyOnLoad(this);
        }

        fragments = new List<RoomFragmentData>();
        gridObjects = new List<GridObject>();
        vfxObjects = new List<VFXObject>();
        basePoolableObjects = new List<PoolableObject>();
        environments = new List<EnvironmentTheme>();
        lists = new HashSet<GameObjectList>();

        // Returned objects wait here until PoolAllObjects moves them into their type containers.
        // Containers an earlier Awake made (saved with the scene in the editor) are used again.
        waitContainer = transform.Find("Wait") ?? new GameObject("Wait").GetComponent<Transform>();
        waitContainer.parent = transform;

        poolContainer = transform.Find("Pool") ?? new GameObject("Pool").GetComponent<Transform>();
        poolContainer.parent = transform;
        // With Pool inactive, every object parented beneath it is inactive in the hierarchy
        // whatever its own active flag.
        poolContainer.gameObject.SetActive(false);
    }

    void Start()
    {
        // Loading runs only in play mode and only once; the coroutine spreads it over many frames.
        if (Application.isPlaying && !Populated && !populating)
        {
            StartCoroutine(PopulatePool());
            return;
        }
    }

    void Update()
    {
        // frameCount is reset at each loading phase for the per-phase log lines, while
        // totalFrameCount keeps counting for the total.
        frameCount++;
        totalFrameCount++;
    }

    [ReadOnly]
    public int pooled;
    [ReadOnly]
    public int created;
    [SerializeField]
    int needToClear = 800;
    [ReadOnly]
    public int poolReady;
    [SerializeField]
    bool clearAlways;
    Transform waitContainer;
    Transform poolContainer;
    /// <summary>
    /// Set only at the end of PopulatePool, so no clearing happens before population completes.
    /// </summary>
    bool canClearPool;
    int frameCount;
    int totalFrameCount;
    float loadTime;

    float progress;
    float progressRange;

    public void UpdateCounter()
    {
    }

    public void UpdateContainerName(Transform container, PoolableObject poolObj)
    {
    }

    /// <summary>
    /// Set when a PoolAllObjects callback is scheduled and cleared when it runs, so many returns
    /// within the delay share one pass.
    /// </summary>
    static bool waitingPoolALlObjects = false;

    /// <summary>
    /// Reports progress + subProgress * progressRange, the position inside the current phase; with
    /// no argument it closes the phase by adding the whole range to progress. Example: progress
    /// 0.01, range 0.4 and subProgress 0.5 report 0.21.
    /// </summary>
    IEnumerator UpdateProgress(float subProgress = -1)
    {
        if (subProgress < 0)
        {
            progress = progress + progressRange;
            progressRange = 0;
            subProgress = 0;
        }

        if (onPoolProgress != null)
        {
            onPoolProgress(subProgress * progressRange + progress);
        }

        yield return null;
    }

    /// <summary>
    /// Phases take these shares of reported progress: 0.01 for parsing, 0.4 for fragments and grid
    /// objects, 0.15 for VFX, poolables, themes and lists, 0.05 until onPoolReady, and the
    /// remaining 0.39 for spawning, so the closing report reaches 1.0.
    /// </summary>
    IEnumerator PopulatePool()
    {
        resourceList = Resources.Load<TextAsset>("ResourceList");
        populating = true;

        var count = 0;
        var totalToSpawn = 0;
        yield return UpdateProgress(-1);
        progressRange = 0.01f;
        // Starts from the total stored under loadingTime, or 0 when the key is absent, and adds
        // this run's phase times for the final log line.
        float loadingTime = PlayerPrefs.GetFloat("loadingTime");

        loadTime = Time.unscaledTime;
        foreach (GridObjectType type in System.Enum.GetValues(typeof(GridObjectType))) {
            gridObjectTypesMapped[type] = new List<GridObject>();
        }

        var toSpawn = new Dictionary<PoolableObject, int>();
        // The list is a JSON object with a Count total and one array per ResourceType name; Count
        // is the denominator in every loading loop, so the fraction keeps growing across
        // categories instead of restarting.
        JObject allData = (JObject) JsonConvert.DeserializeObject(resourceList.text);
        int allResCount = allData["Count"].Value<int>();

        // The parsing share is added to progress directly; progressRange is not cleared here but
        // overwritten with the next phase's share.
        progress = progress + progressRange;
        if (onPoolProgress != null)
        {
            onPoolProgress(progress);
        }
        yield return null;
        progressRange = 0.4f;
        poolSpawnRate = 10;

        // RoomFragmentData
        JArray fragmentList = (JArray)allData[ResourceType.RoomFragmentData.ToString()];
        // Each fragment entry is JSON text deserialized into RoomFragmentData; the other arrays
        // hold Resources paths.
        foreach (JValue v in fragmentList) {
            fragments.Add(JsonConvert.DeserializeObject<RoomFragmentData>(v.ToString()));
            ++count;
            // Yields after every poolSpawnRate items so progress is reported and work spreads over
            // frames; at a rate of 10 the 10th, 20th and so on yield.
            if ((count % poolSpawnRate) == 0) {
                yield return UpdateProgress((float) count / (float) allResCount);
            }
        }

        poolSpawnRate = 10;

        // GridObjects
        JArray gridObjectList = (JArray)allData[ResourceType.GridObject.ToString()];
        foreach (JValue v in gridObjectList) {
            GridObject obj = Resources.Load<GridObject>(v.ToString());
            // A missing asset is logged and skipped without counting, so count can end below
            // Count.
            if (obj == null) {
                Debug.LogError("Resource not found : " + v.ToString());
                continue;
            }

            gridObjects.Add(obj);
            if (obj.type == GridObjectType.Undecided) {
                Debug.LogWarning("Undecided : " + obj);
            }

            // Production builds without cheats leave unfinished objects out of the per-type lists
            // only; they remain in gridObjects and can still be pre-spawned.
            if ((RentenorEnvironment.isProductionBuild && !RentenorEnvironment.isUseCheats)
                ? !obj.unfinished
                : true
            ) {
                gridObjectTypesMapped[obj.type].Add(obj);
            }

            if (obj.canSpawn) {
                // overridePoolAmount copies are pre-spawned and lift maxPoolAmount to at least
                // that value, which becomes the clearing cap. Example: override 5 and max 3 spawn
                // 5 and cap at 5; override 0 and max 4 spawn none and cap at 4. toSpawn.Add throws
                // if the same asset is listed twice.
                if (obj.overridePoolAmount > 0 || obj.maxPoolAmount > 0) {
                    if (obj.overridePoolAmount > 0) {
                        toSpawn.Add(obj, obj.overridePoolAmount);
                        totalToSpawn += obj.overridePoolAmount;
                        if (obj.overridePoolAmount > obj.maxPoolAmount) {
                            obj.maxPoolAmount = obj.overridePoolAmount;
                        }
                    }
                    if (obj.maxPoolAmount > 0) {
                        poolMax[obj.id] = obj.maxPoolAmount;
                    }
                }
            }

            ++count;
            if ((count % poolSpawnRate) == 0) {
                yield return UpdateProgress((float) count / (float) allResCount);
            }
        }

        if (gridObjectTypesMapped[GridObjectType.Undecided].Count > 0) {
            Debug.LogWarning("Found " + gridObjectTypesMapped[GridObjectType.Undecided].Count + " undecided GridObject types... ");
        }

        yield return UpdateProgress();
        progressRange = 0.15f;
        poolSpawnRate = 20;

        // VFXObjects
        JArray vfxObjectList = (JArray)allData[ResourceType.VFXObject.ToString()];
        foreach (JValue v in vfxObjectList) {
            VFXObject obj = Resources.Load<VFXObject>(v.ToString());
            if (obj == null) {
                Debug.LogError("Resource not found : " + v.ToString());
                continue;
            }

            vfxObjects.Add(obj);
            // Same sizing rules as for grid objects.
            if (obj.canSpawn) {
                if (obj.overridePoolAmount > 0 || obj.maxPoolAmount > 0) {
                    if (obj.overridePoolAmount > 0) {
                        toSpawn.Add(obj, obj.overridePoolAmount);
                        totalToSpawn += obj.overridePoolAmount;
                        if (obj.overridePoolAmount > obj.maxPoolAmount) {
                            obj.maxPoolAmount = obj.overridePoolAmount;
                        }
                    }
                    if (obj.maxPoolAmount > 0) {
                        poolMax[obj.id] = obj.maxPoolAmount;
                    }
                }
            }
			
            ++count;
            if ((count % poolSpawnRate) == 0) {
                yield return UpdateProgress((float) count / (float) allResCount);
            }
        }

        // BasePoolableObjects
        JArray poolableObjectList = (JArray)allData[ResourceType.PoolableObject.ToString()];
        foreach (JValue v in poolableObjectList) {
            PoolableObject obj = Resources.Load<PoolableObject>(v.ToString());
            if (obj == null) {
                Debug.LogError("Resource not found : " + v.ToString());
                continue;
            }

            basePoolableObjects.Add(obj);
            if (obj.canSpawn) {
                if (obj.overridePoolAmount > 0 || obj.maxPoolAmount > 0) {
					if (obj.overridePoolAmount > 0) {
						toSpawn.Add(obj, obj.overridePoolAmount);
						totalToSpawn += obj.overridePoolAmount;
						if (obj.overridePoolAmount > obj.maxPoolAmount) {
							obj.maxPoolAmount = obj.overridePoolAmount;
						}
					}
                    if (obj.maxPoolAmount > 0) {
                        poolMax[obj.id] = obj.maxPoolAmount;
                    }
                }
            }

            ++count;
            if ((count % poolSpawnRate) == 0) {
                yield return UpdateProgress((float) count / (float) allResCount);
            }
        }

        // EnvironmentThemes
        JArray themeList = (JArray)allData[ResourceType.EnvironmentTheme.ToString()];
        // Themes and lists are only loaded, never pre-spawned.
        foreach (JValue v in themeList) {
            EnvironmentTheme obj = Resources.Load<EnvironmentTheme>(v.ToString());
            if (obj == null) {
                Debug.LogError("Resource not found : " + v.ToString());
                continue;
            }

            environments.Add(obj);

            ++count;
            if ((count % poolSpawnRate) == 0) {
                yield return UpdateProgress((float) count / (float) allResCount);
            }
        }

        // GameObjectLists
        JArray gameObjectList = (JArray)allData[ResourceType.GameObjectList.ToString()];
        foreach (JValue v in gameObjectList) {
            GameObjectList obj = Resources.Load<GameObjectList>(v.ToString());
            if (obj == null) {
                Debug.LogError("Resource not found : " + v.ToString());
                continue;
            }

            // lists is a HashSet, so an asset listed twice is kept once.
            lists.Add(obj);

            ++count;
            if ((count % poolSpawnRate) == 0) {
                yield return UpdateProgress((float) count / (float) allResCount);
            }
        }

        // Outside play mode loading stops here: nothing is spawned, populating stays true and
        // Populated stays false.
        if (Application.isEditor && !Application.isPlaying) {
            yield break;
        }

        yield return UpdateProgress();
        progressRange = 0.05f;

        var dt = Time.unscaledTime - loadTime;
        Debug.LogWarning("[Loading] Prepare: " + frameCount + " frames, took " + dt.ToString("N2") + " seconds, fps " + (frameCount / dt));
        frameCount = 0;
        loadingTime += dt;
        loadTime = Time.unscaledTime;

        // onPoolReady fires after all assets are loaded but before any copies are spawned.
        if (onPoolReady != null) {
            onPoolReady();
        }

        yield return UpdateProgress();
        poolStartTime = Time.unscaledTime;
        var totalSoFar = 0;

        var allPooled = new List<PoolableObject>();

        frameCount = 0;
        // The preparation is counted already; only the time since then is added.
        loadingTime += Time.unscaledTime - loadTime;
        loadTime = Time.unscaledTime;
        // The spawning phase gets whatever remains up to 1.0, which is 0.39 after the earlier
        // shares.
        progressRange = 1.0f - progress;
        poolSpawnRate = 20;

        // Keys are copied first; each copy is created into Wait and made poolable, so it stays
        // there until PoolAllObjects moves it.
        foreach (var poolable in toSpawn.Keys.ToList()) {
            var amount = toSpawn[poolable];
            for (var i = 0; i < amount; ++i) {
                var result = InstantiatePoolable(poolable, waitContainer);
                result.BecomePoolableAndDisableComponents();
                allPooled.Add(result);
                ++totalSoFar;
                if ((totalSoFar % poolSpawnRate) == 0) {
                    // Example: 200 copies at a rate of 20 yield ten times; at 100 the report is
                    // 0.61 + 0.5 * 0.39 = 0.805.
                    yield return UpdateProgress(totalSoFar / (float) totalToSpawn);
                }
            }
        }

        dt = Time.unscaledTime - loadTime;
        Debug.LogWarning("[Loading] Complete: " + frameCount + " frames, took " + dt.ToString("N2") + " seconds, fps " + (frameCount / dt));
        frameCount = 0;
        loadingTime += dt;
        loadTime = Time.unscaledTime;

        Debug.LogWarning("[Loading] Total " + totalFrameCount + " frames, took " + loadingTime.ToString("N2") + " seconds");
        yield return UpdateProgress();
        populating = false;
        Populated = true;
        Debug.LogWarning("Pool populated! Total: " + totalSoFar + ", took " + (Time.unscaledTime - poolStartTime).ToString("N2") + " seconds");
        if (onPoolPopulated != null) {
            onPoolPopulated();
        }
        canClearPool = true;
    }

    /// <summary>
    /// Returns the first list with that exact name, or null; with duplicate names the winner
    /// depends on HashSet order.
    /// </summary>
    public static GameObjectList GetListWithName(string listName)
    {
        foreach (var list in Instance.lists)
        {
            if (list.name == listName)
            {
                return list;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the stored list itself, so a caller's changes show in later lookups; before
    /// population fills the map, any type is a missing key.
    /// </summary>
    public static List<GridObject> GetAllGridObjectsOfType(GridObjectType type)
    {
        return Instance.gridObjectTypesMapped[type];
    }

    public static List<GridObject> GetAllGridObjects()
    {
        return Instance.gridObjects;
    }

    /// <summary>
    /// Players come from the Player-type grid objects, so unfinished ones are absent in production
    /// builds without cheats.
    /// </summary>
    public static List<Player> GetAllPlayers()
    {
        return GetAllGridObjectsOfType(GridObjectType.Player)
            .Select(x => x.GetComponent<Player>())
            .Where(x => !x.name.StartsWith("_")) // ignore players whose name starts with an underscore
            .ToList();
    }

    public static EnvironmentTheme GetEnvironmentFromId(string id)
    {
        // A null or empty id returns null silently; an unknown id logs an error and returns null.
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        var env = Instance.environments.Where(x => x.id == id).FirstOrDefault();
        if (env == null) {
            Debug.LogError("Could not find environment for id: " + id);
        }
        return env;
    }


    static void PoolAllObjects()
    {
        // The parameterless GetComponentsInChildren skips inactive objects, so only active ones
        // under Wait are moved.
        var all = Instance.waitContainer.GetComponentsInChildren<PoolableObject>();
        for (var i = 0; i < all.Length; ++i)
        {
            var behaviour = all[i];
            // GetTypeContainer runs before the lookup below, which reads the container from
            // poolTypeContainer by id; its return value is not used.
            GetTypeContainer(behaviour);

            // Passing false keeps local position, rotation and scale, so the object is placed
            // relative to its new container.
            behaviour.transform.SetParent(Instance.poolTypeContainer[behaviour.id], false);
        }

        // Clearing the flag lets the next PreparePoolable schedule a new pass.
        waitingPoolALlObjects = false;
    }

    public static void PoolAllObjectsAndClearOverload(float delay = 5)
    {
        // Any pending scheduled pass is cancelled and run now, so Wait is emptied before trimming.
        CoAnimator.CancelAnimation("PoolAllObjects");
        PoolAllObjects();
        if (!Instance.canClearPool) {
            return;
        }
        // Trimming waits until created reaches needToClear unless clearAlways is set.
        if (!Instance.clearAlways && Instance.created < Instance.needToClear)
        {
            return;
        }

        CoAnimator.Callback(() =>
        {
            try
            {
                int cleared = 0;
                foreach (var kv in Instance.poolTypeContainer)
                {
                    var container = kv.Value;
                    if (container != null)
                    {
                        // A type without a cap gets a third of its current size: 12 children give
                        // a cap of 4, and indices 11 down to 4 are candidates for removal.
                        if (!Instance.poolMax.ContainsKey(kv.Key))
                        {
                            Instance.poolMax[kv.Key] = container.childCount / 3;
                        }
                        if (container.childCount > Instance.poolMax[kv.Key])
                        {
                            // A cap below a third of the container is raised to that third and
                            // stored, so caps only grow: cap 5 with 30 children becomes 10 and up
                            // to 20 are removed.
                            if (Instance.poolMax[kv.Key] < container.childCount / 3)
                            {
                                Instance.poolMax[kv.Key] = container.childCount / 3;
                            }
                            // Walking from the last child down keeps lower indices valid while
                            // children are detached.
                            for (var i = container.childCount - 1; i >= Instance.poolMax[kv.Key]; --i)
                            {
                                var child = container.GetChild(i);
                                var poolableObject = child.GetComponent<PoolableObject>();
                                // Only children whose poolable flag is set are removed, and only
                                // those lower created.
                                if (poolableObject != null && poolableObject.poolable)
                                {
                                    // Detaching takes the child out of the container at once,
                                    // since destruction itself happens later in the frame.
                                    child.parent = null;
                                    DestroyObject(child.gameObject);
                                    Instance.created--;
                                    cleared++;
                                }
                            }
                        }
                    }
                }
                Debug.Log("ClearOverload : " + cleared);
            }
            catch (Exception e)
            {
                // Any exception ends this pass and only its stack trace is logged.
                Debug.LogError("ClearOverload : \n" + e.StackTrace);
            }
        }, delay, true);
    }

    /// <summary>
    /// An object whose parent's parent is Pool is already stored and left alone; otherwise it moves
    /// under Wait keeping its local values, is shifted 30 units down in local space and put on the
    /// PooledAndInvisible layer.
    /// </summary>
    public static void PreparePoolable<T>(T poolable) where T : PoolableObject, IPoolable
    {
        if (poolable.transform.parent != null)
        {
            if (poolable.transform.parent.parent != null)
            {
                if (poolable.transform.parent.parent == Instance.poolContainer)
                {
                    return;
                }
            }
        }

        poolable.transform.SetParent(Instance.waitContainer, false);
        poolable.transform.localPosition += Vector3.down * 30;
        poolable.SetLayerRecursively(LayerMask.NameToLayer("PooledAndInvisible"));
        // Only the first return in a batch schedules PoolAllObjects, 2 seconds later; later
        // returns just join Wait.
        if (!waitingPoolALlObjects)
        {
            waitingPoolALlObjects = true;
            CoAnimator.CallbackNamed("PoolAllObjects", PoolAllObjects, 2f, true);
        }
    }

    public static T InstantiatePoolable<T>(T prefab, Transform container = null, bool resetPosition = false, bool resetRotation = false, bool resetScale = false, string layer = "Default")
        where T : PoolableObject, IPoolable
    {
        if (prefab == null)
        {
            Debug.LogError("Attempting to instantiate null poolable prefab!");
            return null;
        }
        var poolTypeContainer = GetTypeContainer(prefab);
        T poolable = null;
        // Only child 0 is tried; if it lacks T, a new copy is created even when other children
        // exist.
        if (poolTypeContainer.childCount > 0)
        {
            poolable = poolTypeContainer.GetChild(0).GetComponent<T>();
        }
        if (poolable != null)
        {
            ++Instance.pooled;
            // Setting transform.parent keeps world position; ResetLocal then applies the requested
            // resets.
            poolable.transform.parent = container;
            DalritoHelper.ResetLocal(poolable, resetPosition, resetRotation, resetScale);
            poolable.BecomeActiveFromPool();
        }
        else
        {
            // New copies count toward created, which drives the clearing threshold.
            ++Instance.created;
            poolable = DalritoHelper.Instantiate(prefab, container, resetPosition, resetRotation, resetScale);
            poolable.BecomeActiveFromPool();
        }
        // Both paths end on the named layer, Default unless given, replacing PooledAndInvisible
        // set when the object was returned.
        poolable.SetLayerRecursively(LayerMask.NameToLayer(layer));
        return poolable;
    }
}
