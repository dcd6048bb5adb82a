using UnityEngine;

/// <summary>
/// Screen recording of play (the publisher SDK's video recorder). The player turns it on or off
/// in the options, which the save keeps; it is only on where the platform supports recording.
/// </summary>
public class RecordingManager : Singleton<RecordingManager>
{
	private static bool shouldRecordScreen;

	/// <summary>The player wants play recorded and the platform can record.</summary>
	public static bool EnabledRecording
	{
		get { return shouldRecordScreen && Yodo1Manager.Instance.RecordingSupport; }
	}

	/// <summary>Takes the recording choice from the saved options.</summary>
	public void LoadSettings(OptionsSaveDataV2 settings)
	{
		shouldRecordScreen = settings.enabledRecording;
	}

	/// <summary>Sets the player's choice and saves it with the options.</summary>
	public static void SetShouldRecordScreen(bool record)
	{
		shouldRecordScreen = record;
		SaveManager.Instance.optionSettings.enabledRecording = record;
		SaveManager.Instance.ResaveOptions();
	}

	/// <summary>Opens the SDK's recorder, where recordings are made and shared; nothing where recording is off.</summary>
	public static void OpenRecordingSocialNetwork()
	{
		if (!EnabledRecording)
		{
			Debug.Log("Recording is off or not supported; the recorder is not opened.");
			return;
		}
		Yodo1Bridge.RecordingVideo();
	}
}
