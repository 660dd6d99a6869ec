/*
 * Binds two UI sliders to the player's stored sound and music volumes. OnEnable copies the saved
 * values into the sliders before it subscribes, so that first assignment fires no handler. Each
 * later slider change writes the new value to both the player settings and the AudioManager.
 * OnDisable removes the listeners that OnEnable added.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioSettings : MonoBehaviour
{
    [SerializeField] private Slider soundSlider;
    [SerializeField] private Slider musicSlider;

    void OnEnable()
    {
        soundSlider.value = MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.SoundVolume;
        musicSlider.value = MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.MusicVolume;
        soundSlider.onValueChanged.AddListener(OnSoundChanged);
        musicSlider.onValueChanged.AddListener(OnMusicChanged);
    }

    void OnDisable()
    {
        soundSlider.onValueChanged.RemoveListener(OnSoundChanged);
        musicSlider.onValueChanged.RemoveListener(OnMusicChanged);
    }

    private void OnSoundChanged(float vol)
    {
        MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.SetSoundVolume(vol);
        MonoBehaviorSingleton<AudioManager>.Instance.SetSoundVolume(vol);
    }

    private void OnMusicChanged(float vol)
    {
        MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.SetMusicVolume(vol);
        MonoBehaviorSingleton<AudioManager>.Instance.SetMusicVolume(vol);
    }
}
