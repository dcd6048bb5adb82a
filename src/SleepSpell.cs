using System;
using UnityEngine;

/// <summary>
/// The sleep spell a hero casts on a monster: its sound plays and the monster sleeps for the
/// settings' sleepTime.
/// </summary>
public static class SleepSpell
{
	public static void Cast(GridObjectHunter target, Player caster, SleepSpellSettings settings)
	{
		if (settings.CastSFX.HasClip)
		{
			Singleton<SoundEffectManager>.Instance.PlayEffect(settings.CastSFX, caster.gridPos.y);
		}
		target.Sleep(settings.sleepTime);
	}
}

/// <summary>
/// How a hero's sleep spell sounds and how many seconds the monster sleeps.
/// </summary>
[Serializable]
public class SleepSpellSettings
{
	public GridObjectSoundEffect CastSFX = new GridObjectSoundEffect();
	public float sleepTime = 5f;
}
