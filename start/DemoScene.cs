using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The SDK's demo scene as the engine would load it: the object holding Yodo1SampleDemo with its
/// purchase field, log text and analytics dropdown, the SDK manager and bridge its buttons call, and
/// what those calls reach: the save (with its pool), the audio (muted by ads) and the interface's
/// language and waiting overlay, with the demo's one screen.
/// </summary>
public static class DemoScene
{
	/// <summary>Builds the scene; returns the demo's log text.</summary>
	public static Text Build()
	{
		var objects = new[] { typeof(EventSystem), typeof(ResourcesManager), typeof(SaveManager), typeof(AudioManager), typeof(InterfaceManager), typeof(Yodo1Manager),
			typeof(Yodo1Bridge), typeof(Yodo1SampleDemo) }.Select(t =>
		{
			var go = new GameObject(t.Name);
			go.SetActive(false);
			go.AddComponent(t);
			return go;
		}).ToList();
		SceneSettings.Apply(objects[2].GetComponent<SaveManager>());
		var waiting = new GameObject("Waiting Overlay").AddComponent<CanvasGroup>();
		waiting.transform.SetParent(objects[4].transform, false);
		SceneSettings.Set(objects[4].GetComponent<InterfaceManager>(), "waitingOverlay", waiting);
		var screen = new GameObject("Demo Screen").AddComponent<InterfaceScreen>();
		screen.transform.SetParent(objects[4].transform, false);
		foreach (var go in objects.Where(g => g != objects[4]).Append(screen.gameObject)) MainScene.FillReferences(go, 0);
		var dropdown = objects[7].GetComponentInChildren<Dropdown>(true);
		dropdown.captionText = new GameObject("Label").AddComponent<Text>();
		dropdown.captionText.transform.SetParent(dropdown.transform, false);
		dropdown.AddOptions(new List<string> { "demo_event", "demo_level_up" });
		foreach (var go in objects) go.SetActive(true);
		return objects[7].transform.Find("logText").GetComponent<Text>();
	}
}
