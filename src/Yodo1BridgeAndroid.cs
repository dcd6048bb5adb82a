using UnityEngine;

/// <summary>
/// The Android side of Yodo1Bridge: calls on the game's Android activity and the Google Play Games ids
/// kept in the app's string resources. On any other platform nothing is called and each method gives
/// back the default it was handed.
/// </summary>
public static class Yodo1BridgeAndroid
{
	static bool IsAndroid
	{
		get { return Application.platform == RuntimePlatform.Android; }
	}

#if UNITY_ANDROID
	private static AndroidJavaObject activity;
	private static AndroidJavaObject Activity
	{
		get
		{
			if (activity == null)
			{
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				}
			}
			return activity;
		}
	}

	/// <summary>The string resource resourceName of the app (Google Play Games ids live there), or fallback.</summary>
	private static string GetStringResource(string resourceName, string fallback)
	{
		try
		{
			using (AndroidJavaObject resources = Activity.Call<AndroidJavaObject>("getResources"))
			{
				int resourceId = resources.Call<int>("getIdentifier", resourceName, "string", Activity.Call<string>("getPackageName"));
				return resourceId == 0 ? fallback : resources.Call<string>("getString", resourceId);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("Yodo1BridgeAndroid: no string resource " + resourceName + ", " + e.Message);
			return fallback;
		}
	}

	/// <summary>"BigFamily" -> "big_family", the way Google Play names its id resources.</summary>
	private static string ToResourceName(string name)
	{
		System.Text.StringBuilder result = new System.Text.StringBuilder();
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (char.IsUpper(c) && i > 0 && name[i - 1] != '_')
			{
				result.Append('_');
			}
			result.Append(char.ToLowerInvariant(c));
		}
		return result.ToString();
	}
#endif

	/// <summary>Registers the bridge's game object with the Android side, which sends the SDK's callbacks to it.</summary>
	public static void Init()
	{
		RunAndroidMethod("setUnityObjectName", new object[] { Yodo1Bridge.Instance.gameObject.name });
	}

	/// <summary>The Google Play id of a leaderboard (resource "leaderboard_" + its name); elsewhere the id it was handed.</summary>
	public static string LeaderboardGooglePlay(string leaderboardID)
	{
#if UNITY_ANDROID
		if (IsAndroid)
		{
			return GetStringResource("leaderboard_" + ToResourceName(leaderboardID), leaderboardID);
		}
#endif
		return leaderboardID;
	}

	/// <summary>The Google Play id of an achievement (resource "achievement_" + its name); elsewhere the achievement's name.</summary>
	public static string AchievementGooglePlay(AchievementType type)
	{
#if UNITY_ANDROID
		if (IsAndroid)
		{
			return GetStringResource("achievement_" + ToResourceName(type.ToString()), type.ToString());
		}
#endif
		return type.ToString();
	}

	/// <summary>Whether the device can record gameplay video; false off Android.</summary>
	public static bool IsRecordVideoSupport()
	{
		return RunAndroidMethodReturn<bool>("isRecordVideoSupport", false, null);
	}

	/// <summary>Calls methodName on the Android activity; off Android it is only logged.</summary>
	public static void RunAndroidMethod(string methodName, object[] args)
	{
		if (!IsAndroid)
		{
			Debug.Log("Yodo1BridgeAndroid." + methodName + "(" + (args == null ? string.Empty : string.Join(", ", args)) + "): not on Android, not called");
			return;
		}
#if UNITY_ANDROID
		try
		{
			Activity.Call(methodName, args ?? new object[0]);
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("Yodo1BridgeAndroid." + methodName + " failed: " + e.Message);
		}
#endif
	}

	/// <summary>Calls methodName on the Android activity and returns its answer; off Android, or when it fails, defaultValue.</summary>
	public static T RunAndroidMethodReturn<T>(string methodName, T defaultValue, object[] args)
	{
		if (!IsAndroid)
		{
			return defaultValue;
		}
#if UNITY_ANDROID
		try
		{
			T result = Activity.Call<T>(methodName, args ?? new object[0]);
			return result == null ? defaultValue : result;
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("Yodo1BridgeAndroid." + methodName + " failed: " + e.Message);
		}
#endif
		return defaultValue;
	}
}
