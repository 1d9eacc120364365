/*
 * Backs the settings panel. Each time the panel is enabled, it localizes the labels, rebuilds the
 * resolution list and loads the stored choices into the dropdowns and volume sliders. saveSettings
 * writes the choices back to PlayerPrefs, applies changed display settings and hides the panel.
 * The resolution dropdown index only has meaning against _modifiedResolutions. setScreenResolution
 * fills that list in the same order and with the same filter as the options, so it must run before
 * saveSettings.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SettingsBehaviour : MonoBehaviour
{
    public TMP_Dropdown aaDropdown;
    public TMP_Dropdown screenDropdown;
    public TMP_Dropdown resDropdown;

    public Slider musicSlider;
    public Slider sfxSlider;

    /// <summary>
    /// Parallel to resDropdown's options: entry i is the resolution shown as option i.
    /// </summary>
    private List<Resolution> _modifiedResolutions = new List<Resolution>();
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        // OnEnable runs on every SetActive(true), so values are re-read from PlayerPrefs each time
        // the panel opens.
        setTexts();
        setScreenResolution();
        setMusicAndSfx();
    }

    public void saveSettings()
    {

        // Each setting is applied only when it differs from its stored value, which defaults to 0;
        // with no stored resolution any choice is applied.
        int currentResolution = PlayerPrefs.GetInt("resolution_dropdown", -1);
        int currentScreenMode = PlayerPrefs.GetInt("screen_dropdown", 0);
        int currentAA = PlayerPrefs.GetInt("antialiasing_dropdown", 0);
        
        if (aaDropdown.value != currentAA)
        {
            PlayerPrefs.SetInt("antialiasing_dropdown", aaDropdown.value);
            // The dropdown index selects a sample count from SettingsConfig.antialiasing; for
            // example, index 2 gives 4.
            QualitySettings.antiAliasing = SettingsConfig.antialiasing[aaDropdown.value];
        }
        if (resDropdown.value != currentResolution)
        {
            currentResolution = resDropdown.value;
            PlayerPrefs.SetInt("resolution_dropdown", currentResolution);
            // Uses the stored screen mode, where 0 means full screen; a mode changed in the same
            // save is applied just below.
            Screen.SetResolution(_modifiedResolutions[currentResolution].width, _modifiedResolutions[currentResolution].height, currentScreenMode == 0);
        }
        if (screenDropdown.value != currentScreenMode)
        {
            currentScreenMode = screenDropdown.value;
            PlayerPrefs.SetInt("screen_dropdown", currentScreenMode);
            // Screen mode 0 means full screen; any other value means windowed.
            Screen.fullScreen = currentScreenMode == 0;
        }


        float newMusicVolume = musicSlider.value;
        float newSfxVolume = sfxSlider.value;
        PlayerPrefs.SetFloat("music_volume", newMusicVolume);
        PlayerPrefs.SetFloat("sfx_volume", newSfxVolume);
        // Raised only after both volumes are stored in PlayerPrefs.
        AudioManager.onVolumesChanged();
        // Hiding the panel means the next opening runs OnEnable again and reloads every control.
        gameObject.SetActive(false);
    }
        


    private void setScreenResolution()
    {
        Resolution[] resolutions = Screen.resolutions;
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        Resolution currentRes = Screen.currentResolution;
        int currentResIndex = 0;
        int currentValue = PlayerPrefs.GetInt("resolution_dropdown", -1);
        List<int> addedWidths = new List<int>();
        _modifiedResolutions.Clear();
        resDropdown.ClearOptions();

        //process only available resolutions so that we can easily switch
        foreach (Resolution resolution in resolutions)
        {
            // Keeps the first listed resolution of each width of 640 or more and drops later
            // entries with the same width, even when the height differs. Example: 1280x720
            // followed by 1280x800 yields only 1280x720.
            if (resolution.width >= 640 && !addedWidths.Contains(resolution.width))
            {
                TMP_Dropdown.OptionData newOption = new TMP_Dropdown.OptionData(resolution.width + "x" + resolution.height);
                options.Add(newOption);
                addedWidths.Add(resolution.width);
                // With no stored choice, the option matching the current screen resolution is
                // preselected; a stored choice always wins.
                if (resolution.width == currentRes.width && resolution.height == currentRes.height && currentValue == -1)
                {
                    currentValue = currentResIndex;
                    
                }
                currentResIndex++;
                _modifiedResolutions.Add(resolution);
            }
            
        }

        resDropdown.AddOptions(options);
        int antiValue = PlayerPrefs.GetInt("antialiasing_dropdown", 0);
        int screenValue = PlayerPrefs.GetInt("screen_dropdown", 0);
         
        aaDropdown.value = antiValue;
        screenDropdown.value = screenValue;

        // If nothing was stored and no option matches the current resolution, the first option is
        // selected.
        if (currentValue == -1) currentValue = 0;

        resDropdown.value = currentValue;
    }

    private void setMusicAndSfx()
    {
        // Both volumes default to 0.25 on the 0 to 1 slider range set below.
        float bgm = PlayerPrefs.GetFloat("music_volume", 0.25f);
        float sfx = PlayerPrefs.GetFloat("sfx_volume", 0.25f);
        Debug.Log("Music volume " + bgm);
        musicSlider.maxValue = 1f;
        musicSlider.minValue = 0f;

        sfxSlider.maxValue = 1f;
        sfxSlider.minValue = 0f;
        
        // Assigned after the range is set, because a slider clamps its value to its current
        // minimum and maximum.
        musicSlider.value = bgm;
        sfxSlider.value = sfx;
    }

    private void setTexts()
    {
        TextMeshProUGUI music = transform.Find("Music").GetComponentInChildren<TextMeshProUGUI>();
        music.text = TextUtils.getText("music_volume");
        TextMeshProUGUI sfx = transform.Find("Sfx").GetComponentInChildren<TextMeshProUGUI>();
        sfx.text = TextUtils.getText("sfx_volume");

        TextMeshProUGUI screenMode = transform.Find("ScreenMode").GetComponentInChildren<TextMeshProUGUI>();
        screenMode.text = TextUtils.getText("screen_mode");
        // Needs at least two options in the scene's screen mode dropdown, full screen first, to
        // match the rule in saveSettings that 0 means full screen.
        List<TMP_Dropdown.OptionData> screenModeOptions = transform.Find("ScreenMode").GetComponentInChildren<TMP_Dropdown>().options;
        screenModeOptions[0].text = TextUtils.getText("full_screen");
        screenModeOptions[1].text = TextUtils.getText("windowed");

        TextMeshProUGUI res = transform.Find("Resolution").GetComponentInChildren<TextMeshProUGUI>();
        res.text = TextUtils.getText("resolution");

        TextMeshProUGUI aaText = transform.Find("Anti Aliasing").GetComponentInChildren<TextMeshProUGUI>();
        aaText.text = TextUtils.getText("anti_aliasing");
        // Only the first antialiasing option is localized; the others keep their scene text.
        TMP_Dropdown.OptionData noneOption = transform.Find("Anti Aliasing").GetComponentInChildren<TMP_Dropdown>().options[0];
        noneOption.text = TextUtils.getText("none");

        TextMeshProUGUI saveBtn = transform.Find("SaveBtn").GetComponentInChildren<TextMeshProUGUI>();
        saveBtn.text = TextUtils.getText("save");
    }


}
