using System;
using UnityEngine;

/// <summary>
/// The graphics quality the game runs at: Fast, Normal or Extra. The save keeps the player's
/// choice (SaveManager.SetQualitySetting); with none made the quality is worked out from the
/// device. Whoever draws differently per quality listens to OnSetQualityLevel.
/// </summary>
public class QualityManager : Singleton<QualityManager>
{
	/// <summary>The engine quality level (QualitySettings index) used for Fast, Normal and Extra.</summary>
	[SerializeField]
	private int[] engineQualityLevels = new int[] { 1, 3, 5 };

	[Header("Device thresholds for the automatic choice")]
	[SerializeField]
	private int extraMinimumMemoryMB = 3000;
	[SerializeField]
	private int extraMinimumProcessors = 4;
	[SerializeField]
	private int normalMinimumMemoryMB = 1500;

	public static event Action<RentenorDungeon.QualityLevel> OnSetQualityLevel;

	public static RentenorDungeon.QualityLevel QualityLevel { get; private set; }

	/// <summary>Applies the quality saved in the options; Unspecified means none chosen, so the device decides.</summary>
	public void LoadQualityLevel(QualityOptionSetting setting)
	{
		switch (setting)
		{
			case QualityOptionSetting.Fast:
				SetQualityLevel(RentenorDungeon.QualityLevel.Fast);
				break;
			case QualityOptionSetting.Normal:
				SetQualityLevel(RentenorDungeon.QualityLevel.Normal);
				break;
			case QualityOptionSetting.Extra:
				SetQualityLevel(RentenorDungeon.QualityLevel.Extra);
				break;
			default:
				SetQualityLevel(DetermineQualityLevel());
				break;
		}
	}

	public void SetQualityLevel(RentenorDungeon.QualityLevel level)
	{
		QualityLevel = level;
		int index = (int)level;
		if (index < engineQualityLevels.Length)
		{
			QualitySettings.SetQualityLevel(engineQualityLevels[index], true);
		}
		Debug.Log("Quality level: " + level);
		if (OnSetQualityLevel != null)
		{
			OnSetQualityLevel(level);
		}
	}

	/// <summary>Desktops and consoles run Extra; a handheld by its memory and processors.</summary>
	RentenorDungeon.QualityLevel DetermineQualityLevel()
	{
		if (SystemInfo.deviceType == DeviceType.Desktop || SystemInfo.deviceType == DeviceType.Console)
		{
			return RentenorDungeon.QualityLevel.Extra;
		}
		int memory = SystemInfo.systemMemorySize;
		if (memory >= extraMinimumMemoryMB && SystemInfo.processorCount >= extraMinimumProcessors)
		{
			return RentenorDungeon.QualityLevel.Extra;
		}
		if (memory >= normalMinimumMemoryMB)
		{
			return RentenorDungeon.QualityLevel.Normal;
		}
		return RentenorDungeon.QualityLevel.Fast;
	}
}
