using UnityEngine;

/// <summary>
/// The look of a part of the dungeon, an asset listed in the resource list and found by id: the
/// background and light, the materials its tiles, walls and colourable objects are painted with,
/// its ambience and jingle, and the props scattered around its rooms (PropDensity props per cell of
/// areas PropAreaWidth wide beside a room and PropAreaLength long before and after it).
/// </summary>
[CreateAssetMenu]
public class EnvironmentTheme : ScriptableObject
{
	public string id;

	public Color BackgroundColor = Color.black;
	public Color DirectionalLightColor = Color.white;
	public float DirecitonalLightIntensity = 1f;
	public Vector3 LightAngle = new Vector3(50f, -30f, 0f);

	public SwappableShaderMaterial TileAndWallsMaterial;
	public SwappableShaderMaterial ColorizableGridObjectsMaterial;

	public AudioClip AmbienceLoop;
	public AudioClip Jingle;

	public GameObjectList PropPrefabList;
	public int PropAreaWidth = 3;
	public int PropAreaLength = 3;
	public float PropDensity = 0.2f;
}
