using UnityEngine;

/// <summary>
/// Prints the sounds it is asked to play and keeps the volumes, the saved ones once the account
/// has loaded.
/// </summary>
public class AudioManager : MonoBehaviorSingleton<AudioManager> {

	private float soundVolume = 1f;
	private float musicVolume = 1f;

	public float SoundVolume {
		get { return soundVolume; }
	}

	public float MusicVolume {
		get { return musicVolume; }
	}

	void Start() {
		MonoBehaviorSingleton<PlayerAccount>.Instance.LoadDone += OnAccountLoaded;
	}

	void OnAccountLoaded() {
		soundVolume = MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.SoundVolume;
		musicVolume = MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.MusicVolume;
	}

	public void PlaySound(string soundName, bool overlap = true) {
		Debug.Log("sound: " + soundName);
	}

	public void StopMusic() {
		Debug.Log("music: stop");
	}

	public void PauseAllMusic() {
		Debug.Log("music: pause");
	}

	public void UnPauseAllMusic() {
		Debug.Log("music: resume");
	}

	public void SetSoundVolume(float volume) {
		soundVolume = volume;
	}

	public void SetMusicVolume(float volume) {
		musicVolume = volume;
	}
}
