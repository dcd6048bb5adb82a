using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays the game's sounds through its own audio sources: interface sounds, sound effects of the
/// dungeon's objects (quieter the further their row is from the hero), the looping ambience of
/// the room's theme and the theme's music.
/// </summary>
public class SoundEffectManager : Singleton<SoundEffectManager>
{
	[Header("Sources")]
	[SerializeField]
	private int effectSourceCount = 8;
	[SerializeField]
	private int interfaceSourceCount = 4;
	/// <summary>Mixer group of the ambience and music, so the music setting (AudioManager) mutes them.</summary>
	[SerializeField]
	private AudioMixerGroup ambienceGroup;
	[SerializeField]
	private AudioMixerGroup effectsGroup;

	[Header("Volumes")]
	[SerializeField]
	private float interfaceVolume = 1f;
	[SerializeField]
	private float effectVolume = 1f;
	[SerializeField]
	private float ambienceVolume = 0.6f;
	[SerializeField]
	private float musicVolume = 1f;
	/// <summary>Seconds the ambience takes to fade out and the next one to fade in.</summary>
	[SerializeField]
	private float ambienceFadeDuration = 1f;

	private AudioSource[] effectSources;
	private AudioSource[] interfaceSources;
	private AudioSource ambienceSource;
	private AudioSource musicSource;
	private int nextEffectSource;
	private int nextInterfaceSource;
	private string ambienceFade;

	protected override void Awake()
	{
		base.Awake();
		effectSources = CreateSources("Effects", effectSourceCount, effectsGroup);
		interfaceSources = CreateSources("Interface", interfaceSourceCount, effectsGroup);
		ambienceSource = CreateSources("Ambience", 1, ambienceGroup)[0];
		ambienceSource.loop = true;
		musicSource = CreateSources("Music", 1, ambienceGroup)[0];
	}

	AudioSource[] CreateSources(string sourceName, int count, AudioMixerGroup group)
	{
		var holder = new GameObject(sourceName);
		holder.transform.SetParent(transform, false);
		var sources = new AudioSource[Mathf.Max(1, count)];
		for (int i = 0; i < sources.Length; i++)
		{
			sources[i] = holder.AddComponent<AudioSource>();
			sources[i].playOnAwake = false;
			sources[i].outputAudioMixerGroup = group;
		}
		return sources;
	}

	/// <summary>A source that is not playing, else the one used longest ago.</summary>
	static AudioSource NextSource(AudioSource[] sources, ref int next)
	{
		for (int i = 0; i < sources.Length; i++)
		{
			int index = (next + i) % sources.Length;
			if (!sources[index].isPlaying)
			{
				next = (index + 1) % sources.Length;
				return sources[index];
			}
		}
		AudioSource oldest = sources[next];
		next = (next + 1) % sources.Length;
		return oldest;
	}

	/// <summary>The engine's source priority (0 most important, 256 least) for a SoundEffectPriority (higher is more important).</summary>
	static int SourcePriority(SoundEffectPriority priority)
	{
		return Mathf.Clamp(128 - (int)priority, 0, 256);
	}

	/// <summary>One of the sound's clips, chosen at random, on an interface source.</summary>
	public void PlayUIEffect(InterfaceSound sound)
	{
		if (sound == null || sound.possibleSounds == null || sound.possibleSounds.Length == 0)
		{
			return;
		}
		AudioClip clip = sound.possibleSounds[Random.Range(0, sound.possibleSounds.Length)];
		if (clip == null)
		{
			return;
		}
		AudioSource source = NextSource(interfaceSources, ref nextInterfaceSource);
		source.clip = clip;
		source.loop = false;
		source.pitch = 1f;
		source.volume = interfaceVolume;
		source.priority = SourcePriority(SoundEffectPriority.UI);
		source.Play();
	}

	/// <summary>
	/// A dungeon sound made on the given row. Its volume falls with the rows between it and the
	/// hero, to silence at maxDistance rows (0: the effect's own MaxDistance; below 0: heard
	/// everywhere at full volume). Its pitch is shifted by a random interval in the effect's range,
	/// in whole tones, or half tones where allowed.
	/// </summary>
	public void PlayEffect(SoundEffectBase effect, int row, int maxDistance = 0)
	{
		if (effect == null)
		{
			return;
		}
		AudioClip clip = effect.Clip;
		if (clip == null)
		{
			return;
		}

		int rows = maxDistance == 0 ? effect.MaxDistance : maxDistance;
		float volume = 1f;
		Player hero = PlayerManager.Instance.CurrentPlayer;
		if (rows > 0 && hero != null)
		{
			volume = Mathf.Clamp01(1f - Mathf.Abs(row - hero.gridPos.y) / (float)rows);
		}
		if (volume <= 0f)
		{
			return;
		}

		int halfTones;
		if (effect.AllowHalfTones)
		{
			halfTones = Random.Range(effect.MinPitchInterval * 2, effect.MaxPitchInterval * 2 + 1);
		}
		else
		{
			halfTones = Random.Range(effect.MinPitchInterval, effect.MaxPitchInterval + 1) * 2;
		}

		AudioSource source = NextSource(effectSources, ref nextEffectSource);
		source.clip = clip;
		source.loop = false;
		source.pitch = Mathf.Pow(2f, halfTones / 12f);
		source.volume = volume * effectVolume;
		source.priority = SourcePriority(effect.Priority);
		source.Play();
	}

	/// <summary>
	/// Loops the clip as the ambience: the one playing fades out and this one fades in. The same
	/// clip keeps playing; null only fades the ambience out.
	/// </summary>
	public void PlayAmbientLoop(AudioClip clip)
	{
		if (clip != null && ambienceSource.clip == clip && ambienceSource.isPlaying)
		{
			return;
		}
		CoAnimator.CancelAnimation(ambienceFade);
		float fadeOut = ambienceSource.isPlaying ? ambienceFadeDuration : 0f;
		ambienceFade = CoAnimator.Lerp(() => ambienceSource.volume, value => ambienceSource.volume = value, 0f, fadeOut, 0f, Ease.Linear, false, ambienceSource);
		CoAnimator.SetCallbackAfter(ambienceFade, () =>
		{
			ambienceSource.Stop();
			ambienceSource.clip = clip;
			if (clip == null)
			{
				return;
			}
			ambienceSource.volume = 0f;
			ambienceSource.Play();
			ambienceFade = CoAnimator.Lerp(() => ambienceSource.volume, value => ambienceSource.volume = value, ambienceVolume, ambienceFadeDuration, 0f, Ease.Linear, false, ambienceSource);
		}, ambienceSource);
	}

	/// <summary>Plays the clip as the music (a theme's jingle), in place of the music playing.</summary>
	public void PlayMusic(AudioClip clip, bool loop)
	{
		musicSource.Stop();
		musicSource.clip = clip;
		musicSource.loop = loop;
		musicSource.volume = musicVolume;
		if (clip != null)
		{
			musicSource.Play();
		}
	}
}
