using UnityEngine;

/// <summary>
/// The Android side of Yodo1Bridge. This build calls nothing on an Android activity: each method gives
/// back the default it was handed.
/// </summary>
public static class Yodo1BridgeAndroid
{
	static bool IsAndroid
	{
		get { return Application.platform == RuntimePlatform.Android; }
	}

	/// <summary>Registers the bridge's game object with the Android side, which sends the SDK's callbacks to it.</summary>
	public static void Init()
	{
		RunAndroidMethod("setUnityObjectName", new object[] { Yodo1Bridge.Instance.gameObject.name });
	}

	/// <summary>The Google Play id of a leaderboard: the id it was handed.</summary>
	public static string LeaderboardGooglePlay(string leaderboardID)
	{
		return leaderboardID;
	}

	/// <summary>The Google Play id of an achievement: the achievement's name.</summary>
	public static string AchievementGooglePlay(AchievementType type)
	{
		return type.ToString();
	}

	/// <summary>Whether the device can record gameplay video: false.</summary>
	public static bool IsRecordVideoSupport()
	{
		return RunAndroidMethodReturn<bool>("isRecordVideoSupport", false, null);
	}

	/// <summary>Would call methodName on the Android activity; off Android it is only logged.</summary>
	public static void RunAndroidMethod(string methodName, object[] args)
	{
		if (!IsAndroid)
		{
			Debug.Log("Yodo1BridgeAndroid." + methodName + "(" + (args == null ? string.Empty : string.Join(", ", args)) + "): not on Android, not called");
		}
	}

	/// <summary>Would call methodName on the Android activity and return its answer: defaultValue.</summary>
	public static T RunAndroidMethodReturn<T>(string methodName, T defaultValue, object[] args)
	{
		return defaultValue;
	}
}
