using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Room themes are applied on activation, while props are scattered when the room is created, so a
/// room gets its props before its theme shows.
/// </summary>
public class AmbientEffectsManager : Singleton<AmbientEffectsManager>
{
    [Header("Object References")]
    public Camera BackgroundColorCamera;

    public Renderer GroundPlaneRenderer;

    public Light DirectionalLight;

    [Header("Src Materials")]
    [Tooltip("The source material for all tiles and walls using the global voxel palette. Don't change this!")]
    public Material SrcTilesAndWallsMaterial;

    [Tooltip("The source material for all colorizable gridObjects using the global voxel palette. Don't change this!")]
    public Material SrcGridObjectsMaterial;

    [Header("Standard Themes")]
    public EnvironmentTheme DefaultEnvironmentTheme;

    public EnvironmentTheme[] EnvironmentThemes;

    [Header("Designer")]
    [Tooltip("Place a theme here to test on command.")]
    public EnvironmentTheme TestTheme;

    // Backup materials used to revert Src materials to their default (restore exterior materials)
    private Material _srcTilesAndWallsBackup;
    private Material _srcGridObjectsMaterialBackup;

    public EnvironmentTheme CurrentTheme { get; private set; }

    private bool transitioning = false; // Flag for lerping gradually between themes to transition smoothly

    protected override void Awake()
    {
        base.Awake();

        // Subscribed in Awake so rooms created before any Start still get props and the activation
        // listener.
        Singleton<LevelDirector>.Instance.OnCreateRoom += OnRoomCreated;
    }

    void Start()
    {
        // Subscribed in Start, after every Awake, so the MaterialManager has swapped the quality's
        // shaders by the time the theme's materials are painted again.
        QualityManager.OnSetQualityLevel += OnSetQualityLevel;

        // Back up our src materials so we can reset them after
        _srcTilesAndWallsBackup = MaterialManager.CloneMaterialWithShader(SrcTilesAndWallsMaterial);
        _srcGridObjectsMaterialBackup = MaterialManager.CloneMaterialWithShader(SrcGridObjectsMaterial);
    }

    void OnApplicationQuit()
    {
        // Reset our sources to the default theme so we don't keep tweaks
        MaterialManager.PaintMaterialWithShader(ref SrcTilesAndWallsMaterial, _srcTilesAndWallsBackup);
        MaterialManager.PaintMaterialWithShader(ref SrcGridObjectsMaterial, _srcGridObjectsMaterialBackup);
    }

    void OnDestroy()
    {
        QualityManager.OnSetQualityLevel -= OnSetQualityLevel;
    }

    void OnRoomCreated(Room room)
    {
        SetupPropsForRoom(room);
        room.onActivated.AddListener(OnRoomActivated);
    }

    void OnRoomActivated(Room room)
    {
        SetTheme(room.environmentTheme);
    }

    // Use this for clearing the active queue and starting a new one
    public void ResetThemeQueue()
    {
        // Emptying first means the next pick has no previous entry to avoid.
        themeQueue.Clear();
        GenerateThemeQueue();
    }

    // Shouldn't generally have to call this directly
    private void GenerateThemeQueue(int count = 10)
    {
        // After the first entry, each pick never equals the entry before it, so two theme blocks
        // in a row never share a theme.
        for(int i = 0; i < count; i++)
        {
            int theme = 0;
            if(themeQueue.Count == 0)
            {
                theme = Random.Range(0, EnvironmentThemes.Length);
            }
            else
            {
                // Random.Range with ints excludes the upper bound. Values at or above the previous
                // index shift up one to skip it. With 5 themes and a previous index of 2, Range(0,
                // 4) yields 0, 1, 2 or 3, and 2 and 3 become 3 and 4.
                theme = Random.Range(0, EnvironmentThemes.Length - 1);
                if(theme >= themeQueue.Last())
                {
                    ++theme;
                }
            }
            themeQueue.Add(theme);
        }
    }

    private List<int> themeQueue = new List<int>();

    public EnvironmentTheme GetStandardEnvironment(int roomCount)
    {
        // Use this to just rotate through all themes evenly and predictably for testing
        if(CheatsManager.GetSwitch(CheatSwitchType.CheckTheme))
        {
            // With a boss room every 5 rooms, roomCount 12 gives 12 - (2 + 1) = 9, then 9 %
            // EnvironmentThemes.Length.
            var nonBossRoomCount = roomCount - (roomCount / Singleton<LevelDirector>.Instance.bossRoomsEveryXRooms + 1);
            return EnvironmentThemes[nonBossRoomCount % EnvironmentThemes.Length];
        }

        // One queue entry per block of bossRoomsEveryXRooms rooms. With blocks of 5, roomCount 12
        // reads entry 2.
        int adjusted = Mathf.FloorToInt((float)roomCount / (float)Singleton<LevelDirector>.Instance.bossRoomsEveryXRooms);
        // Make sure we've actually genereated enough that it's in the list
        while(adjusted >= themeQueue.Count)
        {
            // Each call appends 10 entries, and earlier entries are never changed, so a block
            // keeps its theme.
            GenerateThemeQueue();
        }

        return EnvironmentThemes[themeQueue[adjusted]];
    }

    public void TransitionToTheme(EnvironmentTheme theme, float duration)
    {
        // While this is true, SetTheme skips its instant color, light and rotation writes, so the
        // running lerps are not overwritten.
        transitioning = true;

        // Lerp time bruh
        CoAnimatorHelper.LerpBackgroundColorTo(BackgroundColorCamera, theme.BackgroundColor, duration, 0f, Ease.EaseInOutCubic, true);
        CoAnimatorHelper.LerpColorTo(GroundPlaneRenderer.material, theme.BackgroundColor, duration, 0f, Ease.EaseInOutCubic, true);
        CoAnimatorHelper.LerpColorTo(DirectionalLight, theme.DirectionalLightColor, duration, 0f, Ease.EaseInOutCubic, true);
        CoAnimatorHelper.LerpIntensityTo(DirectionalLight, theme.DirecitonalLightIntensity, duration, 0f, Ease.EaseInOutCubic, true);
        CoAnimatorHelper.LerpRotationTo(DirectionalLight.transform, Quaternion.Euler(theme.LightAngle), duration, 0f, Ease.EaseInOutCubic);

        // Clears the flag once the lerps should have finished.
        CoAnimator.Callback(() =>
        {
            transitioning = false;
        }, duration, true);
    }

    public void SetTheme(EnvironmentTheme theme)
    {
        // Re-applying the current theme is a no-op, including its sound; a quality change clears
        // CurrentTheme first to apply it again.
        if(CurrentTheme == theme) { return; }

        CurrentTheme = theme;

        // Materials and sound are still applied during a transition; only these direct values wait
        // for the lerps.
        if(!transitioning)
        {
            BackgroundColorCamera.backgroundColor = theme.BackgroundColor;
            GroundPlaneRenderer.material.color = theme.BackgroundColor;
            DirectionalLight.color = theme.DirectionalLightColor;
            DirectionalLight.intensity = theme.DirecitonalLightIntensity;
            DirectionalLight.transform.rotation = Quaternion.Euler(theme.LightAngle);
        }

        Material tileMaterial = null;
        if (theme.TileAndWallsMaterial)
        {
            tileMaterial = theme.TileAndWallsMaterial.GetMaterial();
            MaterialManager.PaintMaterialWithShader(ref SrcTilesAndWallsMaterial, tileMaterial);
        }
        else
        {
            Debug.LogError(string.Format("Missing reference to TileAndWallsMaterial for theme \"{0}\"", theme));
            // Without a tile material, the grid object material and the sounds are left unchanged.
            return;
        }

        // Falls back to the tile material when the theme gives no grid object material.
        Material gridObjMaterial = (theme.ColorizableGridObjectsMaterial ? theme.ColorizableGridObjectsMaterial.GetMaterial() : null) ?? tileMaterial;
        if (gridObjMaterial)
        {
            MaterialManager.PaintMaterialWithShader(ref SrcGridObjectsMaterial, gridObjMaterial);
        }
        else
        {
            Debug.LogWarning(string.Format("Missing reference to ColorizableGridObjectsMaterial for theme \"{0}\"", theme));
        }

        // Start up (or switch over to) the ambience loop for the new theme
        Singleton<SoundEffectManager>.Instance.PlayAmbientLoop(theme.AmbienceLoop);

        // Start up (or switch over to) the jingle for the new theme
        if (theme.Jingle)
        {
            Singleton<SoundEffectManager>.Instance.PlayMusic(theme.Jingle, false);
        }
    }
    public void SetDefaultTheme()
    {
        SetTheme(DefaultEnvironmentTheme);
    }

    public void ApplyTestTheme()
    {
        SetTheme(TestTheme);
    }

    private List<GridObject> SetupPropsForRoom( Room room )
    {

        EnvironmentTheme et = room.environmentTheme;
        List<GridObject> insertedProps = new List<GridObject>();

        if(et.PropPrefabList == null || et.PropPrefabList.Count == 0 )
        {
            return insertedProps;
        }

        int len = room.dimensions.y;
        Vector3 roomPos = room.transform.position;
        int propAreaWidthPerSide = et.PropAreaWidth;
        int propAreaLengthPerSide = et.PropAreaLength;

        // Doors are 5 wide
        Rect backArea = new Rect(roomPos.x, roomPos.z + len + 2, 5, propAreaLengthPerSide );
        Rect leftArea = new Rect(roomPos.x - propAreaWidthPerSide - 2, roomPos.z - propAreaLengthPerSide, propAreaWidthPerSide, len + propAreaLengthPerSide * 2 );
        Rect rightArea = new Rect(roomPos.x + 5 + 2,  roomPos.z - propAreaLengthPerSide, propAreaWidthPerSide, len + propAreaLengthPerSide * 2 );

        Rect[] areas = new Rect[] { leftArea, rightArea, backArea };
        for(int i = 0; i < areas.Length; i++)
        {
            Rect area = areas[i];

            // The loop stops once the count reaches this value, so 4.2 places up to 5 props.
            float numToInstantiate = area.Area() * et.PropDensity;
            int numPlacementAttempts = 0;
            int numInstantiated = 0;
            List<GridObject> localInstantiatedProps = new List<GridObject>();
            // Only 8 attempts per area, so rejected points can leave an area with fewer props.
            while(numInstantiated < numToInstantiate && numPlacementAttempts < 8 )
            {
                numPlacementAttempts++;
                Vector3 point = area.RandomIntPointXY().ToVector3X0Z();
                bool padding = true;
                // Points within 1.5 of a prop placed in any area, this one included, are rejected.
                for(int j = 0; j < insertedProps.Count; j++)
                {
                    if(Vector3.Distance(insertedProps[j].transform.position, point) < 1.5)
                    {
                        padding = false;
                        break;
                    }
                }

                for(int j = 0; j < localInstantiatedProps.Count; j++)
                {
                    if(Vector3.Distance(localInstantiatedProps[j].transform.position, point) < 1.5)
                    {
                        padding = false;
                        break;
                    }
                }

                if(padding)
                {
                    var prop = et.PropPrefabList.RandomGridObject();

                    GridObject gridObject = ResourcesManager.InstantiatePoolable<GridObject>(prop);
                    localInstantiatedProps.Add( gridObject );
                    room.AddProp( gridObject, point);
                    numInstantiated++;
                }
            }

            insertedProps.AddRange(localInstantiatedProps);
        }


        return insertedProps;
    }

    void OnSetQualityLevel(RentenorDungeon.QualityLevel level)
    {
        EnvironmentTheme theme = CurrentTheme;
        CurrentTheme = null;
        SetTheme(theme);
    }
}
