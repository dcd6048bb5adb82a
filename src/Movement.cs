using UnityEngine;

/// <summary>
/// Marks a grid object that can move between tiles; GridObject.movement finds it. The files in the
/// build only look the component up, so it carries no members yet.
/// </summary>
public class Movement : MonoBehaviour
{
}
