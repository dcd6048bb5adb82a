using RentenorDungeon;
using UnityEngine;

/// <summary>
/// Cheat switches and values, kept in PlayerPrefs. A switch only applies in builds that use
/// cheats (RentenorEnvironment.isUseCheats); elsewhere GetSwitch is always false, whatever was
/// stored, so no cheat passes a purchase, an ad or an unlock.
/// </summary>
public static class CheatsManager
{
	const string SwitchKeyPrefix = "CheatSwitch_";
	const string ValueKeyPrefix = "CheatValue_";

	public static bool GetSwitch(CheatSwitchType type)
	{
		if (!RentenorEnvironment.isUseCheats)
		{
			return false;
		}
		return PlayerPrefs.GetInt(SwitchKeyPrefix + type, 0) == 1;
	}

	public static void SetSwitch(CheatSwitchType type, bool on)
	{
		PlayerPrefs.SetInt(SwitchKeyPrefix + type, on ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Adds add to the stored value (0 just reads it) and returns the result. With a max of 0 or
	/// more, a value past it starts again from 0: adding 10 with max 60 steps 0, 10, … 60, 0.
	/// </summary>
	public static int GetValue(CheatValueType type, int add = 0, int max = -1)
	{
		int value = PlayerPrefs.GetInt(ValueKeyPrefix + type, 0);
		if (add != 0)
		{
			value += add;
			if (max >= 0 && value > max)
			{
				value = 0;
			}
			SetValue(type, value);
		}
		return value;
	}

	public static void SetValue(CheatValueType type, int value)
	{
		PlayerPrefs.SetInt(ValueKeyPrefix + type, value);
		PlayerPrefs.Save();
	}
}
