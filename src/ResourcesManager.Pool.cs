using UnityEngine;

/// <summary>
/// The pool's type containers: one child of the Pool container per poolable id, holding the
/// pooled copies of that prefab.
/// </summary>
public partial class ResourcesManager
{
    /// <summary>
    /// The container of the poolable's id, made on first use under the (inactive) Pool container,
    /// so everything put in it is inactive too.
    /// </summary>
    static Transform GetTypeContainer(PoolableObject poolable)
    {
        Transform container;
        if (Instance.poolTypeContainer.TryGetValue(poolable.id, out container) && container != null)
        {
            return container;
        }

        container = new GameObject(poolable.id).transform;
        container.SetParent(Instance.poolContainer, false);
        Instance.poolTypeContainer[poolable.id] = container;
        return container;
    }
}
