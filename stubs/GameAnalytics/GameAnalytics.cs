// Plain stand-in for the GameAnalytics SDK, used so the game's code can run on .NET.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Logs each event. The status and flow-type enums (GAProgressionStatus,
	/// GAResourceFlowType) are declared by the game itself, so they are taken here as System.Enum.
	/// </summary>
	public static class GameAnalytics
	{
		static void Record(string line)
		{
			Debug.Log("GameAnalytics." + line);
		}

		public static void NewDesignEvent(string eventName)
		{
			Record("Design: " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Record("Design: " + eventName + " = " + eventValue);
		}

		public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02)
		{
			Record("Progression: " + progressionStatus + " " + progression01 + ":" + progression02);
		}

		public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02, int score)
		{
			Record("Progression: " + progressionStatus + " " + progression01 + ":" + progression02 + " score " + score);
		}

		public static void NewResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId)
		{
			Record("Resource: " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId);
		}
	}
}
