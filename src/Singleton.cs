using System;
using UnityEngine;

/// <summary>
/// The scene's one instance of T. Instance finds it in the scene, or makes one on a new
/// GameObject named after T when none exists yet (or the one there was has been destroyed); a
/// second instance removes itself in Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	public static T instance
	{
		get
		{
			return Instance;
		}
	}

	protected virtual void Awake()
	{
		if (ReferenceEquals(_instance, this))
		{
			return;
		}
		// An instance left over from a scene that is gone (no longer among the scene's objects)
		// gives way to this one.
		if (_instance == null || Array.IndexOf(FindObjectsOfType<T>(), _instance) < 0)
		{
			_instance = this as T;
			return;
		}
		Debug.LogWarning("A second " + typeof(T).Name + " on " + gameObject.name + " removes itself.");
		Destroy(gameObject);
	}
}
