/*
 * Plays sound effects and music. Quick sounds share this object's own AudioSource, while named and
 * looping clips each get an extra AudioSource on the same object, kept in audioSources or
 * musicSources by clip name. A clip counts as music only when PlayLoopSound did not find it among
 * sounds, and the two volume settings are told apart by that membership. Volumes are read on login
 * and written on logout and on quit, per user, so the AuthorizationController singleton must exist
 * before Awake runs.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : Singleton<AudioController> 
{
	public AudioClip[] sounds;
	public AudioClip[] musics;
	float _musicVolume;
	float _soundVolume;
	
	AudioSource audios;
	AudioSource _currentAudioS;

	Dictionary<string, AudioSource> audioSources = new Dictionary<string, AudioSource>();
	Dictionary<string, AudioSource> musicSources = new Dictionary<string, AudioSource>();
	// Timed stops and repeat loops by clip name, so stopping one clip ends only its own.
	Dictionary<string, List<Coroutine>> clipCoroutines = new Dictionary<string, List<Coroutine>>();

	public float MusicVolume
	{
		get{ return _musicVolume; }
		// The setter applies the volume to the sources before it stores the value.
		set{
			SetMusicVolume(value);
			_musicVolume = value;
		}
	}
	
	public float AudioVolume
	{
		get{ return _soundVolume; }
		set{
			SetVolume(value);
			_soundVolume = value;
		}
	}

	void Awake()
	{
		audios = GetComponent<AudioSource>();
		Singleton<AuthorizationController>.inst.OnLoggedIn += LoadVolume;
		Singleton<AuthorizationController>.inst.OnLogout += SaveVolume;
	}

	void LoadVolume()
	{
		string userKey = Singleton<AuthorizationController>.inst.UserKey;
		// Keys end with the user key, so music_volume plus abc gives music_volumeabc; a missing
		// key defaults to full volume, 1.0.
		MusicVolume = PlayerPrefs.HasKey("music_volume" + userKey)? PlayerPrefs.GetFloat("music_volume" + userKey) : 1.0f;
		AudioVolume = PlayerPrefs.HasKey("sound_volume" + userKey)? PlayerPrefs.GetFloat("sound_volume" + userKey) : 1.0f;
		Debug.Log("AudioController: loaded MusicVolume: " + MusicVolume + " sounds: " + AudioVolume);
	}

	public void SaveVolume()
	{
		Debug.Log("AudioController: save MusicVolume: " + MusicVolume + " sounds: " + AudioVolume);
		PlayerPrefs.SetFloat("music_volume"+ Singleton<AuthorizationController>.inst.UserKey, MusicVolume);
		PlayerPrefs.SetFloat("sound_volume"+ Singleton<AuthorizationController>.inst.UserKey, AudioVolume);
		PlayerPrefs.Save();
	}

	public void OnApplicationQuit()
	{
		SaveVolume();
	}
	


	public void SetVolume(float volume)
	{
		AudioSource[] audios = gameObject.GetComponents<AudioSource>();
		foreach (AudioSource audio in audios)
		{
			// Sources with no clip are skipped, but the main source always gets the value.
			if (audio.clip != null && !musicSources.ContainsKey(audio.clip.name.ToString())) audio.volume = volume;
		}
		this.audios.volume = volume;
	}
	
	public void SetMusicVolume(float volume)
	{
		AudioSource[] audios = gameObject.GetComponents<AudioSource>();
		foreach (AudioSource audio in audios)
		{
			// Matching is by clip name, which works because music sources are keyed by the same
			// name their clip was looked up with.
			if (audio.clip != null && musicSources.ContainsKey(audio.clip.name.ToString())) audio.volume = volume;
		}
	}

	public void PlaySound(int id, float duration = 0)
	{
		audios.clip = sounds[id];
		audios.Play();
	}

	public void PlaySound(string clipName, float duration = 0)
	{
		// When no clip matches, the main source is left with a null clip.
		audios.clip = sounds.FirstOrDefault(x => x != null && x.name == clipName);
		audios.Play();
		if (duration != 0) StartClipCoroutine(clipName, StopDuratinSound(clipName, duration));
	}
	public void PlaySeparateSound(string clipName, float repeatRate = 0, float duration = 0)
	{	
		// The timed stop goes through StopLoopSound, so it needs a source stored under this name
		// in one of the dictionaries.
		if (duration != 0) StartClipCoroutine(clipName, StopDuratinSound(clipName, duration));

		if (audioSources.ContainsKey(clipName))
		{
			Debug.Log("AudioController.PlaySeparateSound: contains key: " + clipName);
			// A nonzero repeatRate restarts the clip every repeatRate seconds and cuts each play
			// at that length, until the clip is stopped.
			if (repeatRate == 0)
				audioSources[clipName].Play();
			else
				StartClipCoroutine(clipName, Play(audioSources[clipName], repeatRate));
			
			return;
		}
		//если запускается playsound c зацикленным sound, то вспоминаем о нем и запускаем его. Иначе мы закруглимся на этой строке ниже.
		else if (musicSources.ContainsKey(clipName))
		{
			musicSources[clipName].Play();
			return;
		}
		
		audioSources[clipName] = gameObject.AddComponent<AudioSource>();
		// A name played for the first time is looked up only in sounds, not in musics.
		audioSources[clipName].clip = sounds.FirstOrDefault(x => x != null && x.name == clipName);
		if (repeatRate == 0)
			audioSources[clipName].Play();
		else
			StartClipCoroutine(clipName, Play(audioSources[clipName], repeatRate));
		audioSources[clipName].volume = AudioVolume;
	}
	
	public void PlayLoopSound(string clipName, float duration = 0)
	{
		if (duration != 0) StartClipCoroutine(clipName, StopDuratinSound(clipName, duration));

		if (audioSources.ContainsKey(clipName))
		{
			audioSources[clipName].Play();
			
			return;
		}
		else if (musicSources.ContainsKey(clipName))
		{
			musicSources[clipName].Play();
			return;
		}
		
		// Names that are not in sounds are treated as music: the clip is taken from musics, stored
		// in musicSources and given MusicVolume.
		AudioClip audioClip = sounds.FirstOrDefault(x => x != null && x.name == clipName);
		if (audioClip == null)
		{
			Debug.Log("AudioController.PlayLoopSound: music loop create");
			
			audioClip = musics.FirstOrDefault(x => x != null && x.name == clipName);
			musicSources[clipName] = gameObject.AddComponent<AudioSource>();
			musicSources[clipName].clip = audioClip;
			musicSources[clipName].loop = true;
			musicSources[clipName].Play();
			musicSources[clipName].volume = MusicVolume;
		} else {
			audioSources[clipName] = gameObject.AddComponent<AudioSource>();
			audioSources[clipName].clip = audioClip;
			audioSources[clipName].loop = true;
			audioSources[clipName].Play();
			audioSources[clipName].volume = AudioVolume;
		}
	}

	public void StopLoopSound(string clipName)
	{
		if (audioSources.ContainsKey(clipName))
		{
			audioSources[clipName].Stop();
			// Only this clip's repeat loops and pending timed stops end; other clips' go on.
			StopClipCoroutines(clipName);
		}
		else if (musicSources.ContainsKey(clipName))
		{
			musicSources[clipName].Stop();
			StopClipCoroutines(clipName);
		}
	}

	void StartClipCoroutine(string clipName, IEnumerator routine)
	{
		if (!clipCoroutines.ContainsKey(clipName))
			clipCoroutines[clipName] = new List<Coroutine>();
		clipCoroutines[clipName].Add(StartCoroutine(routine));
	}

	void StopClipCoroutines(string clipName)
	{
		if (!clipCoroutines.ContainsKey(clipName))
			return;
		foreach (Coroutine routine in clipCoroutines[clipName])
			StopCoroutine(routine);
		clipCoroutines.Remove(clipName);
	}


	public void StopSound()
	{
		audios.Stop();
	}

	/// <summary>
	/// Waits duration seconds, then stops the main source if it still plays this clip, and the
	/// named source and its coroutines through StopLoopSound.
	/// </summary>
	IEnumerator StopDuratinSound(string clipName, float duration)
	{
		yield return new WaitForSeconds(duration);
		Debug.Log("AudioController: stop sound");
		if (audios.clip != null && audios.clip.name == clipName)
			audios.Stop();
		StopLoopSound(clipName);
	}

	IEnumerator Play(AudioSource audio, float repeatRate)
	{
		Debug.Log("AudioController.Play: Sound clip repeat");
		// Loops forever, and only StopLoopSound for this clip or disabling the object ends it.
		while (true)
		{
			audio.Play();
			yield return new WaitForSeconds(repeatRate);
			audio.Stop();
		}
	}
}
