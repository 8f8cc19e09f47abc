/*
 * Connects the settings screen's controls to the audio mixer, the quality level and fullscreen
 * mode, and keeps volumes and quality in PlayerPrefs. Start seeds default volumes on first run and
 * pushes the stored values into the mixer and sliders. It then fills the quality dropdown and
 * hooks SetFullscreen to the toggle in code.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using System.Collections.Generic;

public class SettingsUI : MonoBehaviour
{
    [SerializeField]
    private AudioMixer audioMixer;

    [SerializeField]
    private Slider SFXVolume, MusicVolume;

    [SerializeField]
    private TMP_Dropdown qualityDropdown;

    [SerializeField]
    private Toggle fullscreenToggle;

    private void Start()
    {
        // First-run defaults, so GetFloat below never falls back to 0, which would map to -80 dB.
        if (!PlayerPrefs.HasKey("SFX")) PlayerPrefs.SetFloat("SFX", .67f);
        if (!PlayerPrefs.HasKey("Music")) PlayerPrefs.SetFloat("Music", .33f);

        LoadVolume("SFX");
        LoadVolume("Music");

        InitializeQualityDropdown();

        InitializeFullscreenToggle();
    }

    /// <summary>
    /// type is both the PlayerPrefs key and the exposed mixer parameter name, so the two names must
    /// match.
    /// </summary>
    private void LoadVolume(string type)
    {
        var volume = PlayerPrefs.GetFloat(type);
        audioMixer.SetFloat(type, NormalizedToDB(volume));
        if (type == "Music")
            MusicVolume.value = volume;
        else
            SFXVolume.value = volume;
    }

    public void SetAudioVolume(float volume)
    {
        audioMixer.SetFloat("SFX", NormalizedToDB(volume));
        PlayerPrefs.SetFloat("SFX", volume);
    }

    /// <summary>
    /// Converts a 0..1 slider value to decibels as 20*log10(v): 1 gives 0 dB and 0.5 gives about -6
    /// dB. Zero maps to -80 dB because log10(0) is negative infinity.
    /// </summary>
    private float NormalizedToDB(float volume)
    {
        if (volume == 0)
        {
            return -80f;
        }
        else
        {
            return Mathf.Log10(volume) * 20;
        }
    }
    public void SetMusicVolume(float volume)
    {
        audioMixer.SetFloat("Music", NormalizedToDB(volume));
        PlayerPrefs.SetFloat("Music", volume);
    }
    private void InitializeFullscreenToggle()
    {
        if (fullscreenToggle == null)
        {
            Debug.LogError("Fullscreen Toggle is not assigned in the Inspector!");
            return;
        }

        // Set initial toggle state based on current fullscreen mode
        fullscreenToggle.isOn = Screen.fullScreen;

        // Add listener so when you toggle, it calls SetFullscreen
        fullscreenToggle.onValueChanged.AddListener(SetFullscreen);
    }

    public void SetFullscreen(bool fullscreen)
    {
        Screen.fullScreen = fullscreen;
    }

    /// <summary>
    /// Follows fullscreen changes made outside the toggle; SetIsOnWithoutNotify avoids calling
    /// SetFullscreen back.
    /// </summary>
    private void Update()
    {
        if (fullscreenToggle != null && fullscreenToggle.isOn != Screen.fullScreen)
        {
            fullscreenToggle.SetIsOnWithoutNotify(Screen.fullScreen);
        }
    }
    private void InitializeQualityDropdown()
    {
        if (qualityDropdown == null)
        {
            Debug.LogError("Quality Dropdown is not assigned in the Inspector!");
            return;
        }

        qualityDropdown.ClearOptions();

        // Options are added in QualitySettings.names order, so a dropdown index is a quality level
        // index and goes straight to SetQuality.
        string[] names = QualitySettings.names;
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        foreach (string name in names)
        {
            options.Add(new TMP_Dropdown.OptionData(name));
        }
        qualityDropdown.AddOptions(options);

        // Without a saved value the current level is used, so a first run keeps the project
        // default.
        int savedQuality = PlayerPrefs.GetInt("QualityLevel", QualitySettings.GetQualityLevel());

        qualityDropdown.value = savedQuality;
        qualityDropdown.RefreshShownValue();

        SetQuality(savedQuality);
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);

        PlayerPrefs.SetInt("QualityLevel", qualityIndex);
        PlayerPrefs.Save();
    }

}
