using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ScreenResolutionManager : MonoBehaviour
{
    public static Action onScreenResolutionSet;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(manageResolution());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// On first run stores the index of the native resolution among widths of at least 640, then
    /// always raises onScreenResolutionSet.
    /// </summary>
    private IEnumerator manageResolution()
    {
        if (PlayerPrefs.GetInt("resolution_dropdown", -1) == -1) //check if user preferences already exist: if not set to native and save it to preferences
        {
            Resolution nativeRes = Screen.currentResolution;
            // In fullscreen on Windows it leaves fullscreen and waits two frames before reading
            // the resolution again.
            if (Application.platform == RuntimePlatform.WindowsPlayer) //hack because Unity can't detect native resolution in windows 
            {
                if (Screen.fullScreen)
                {
                    Screen.fullScreen = false;
                    yield return null;
                    yield return null;
                    nativeRes = Screen.currentResolution;
                }
                else
                {
                    nativeRes = Screen.currentResolution;
                }
            }
            Screen.SetResolution(nativeRes.width, nativeRes.height, true);
            yield return null;
            Resolution[] resolutions = Screen.resolutions;
            //process only available resolutions so that we can easily switch

            int currentIndex = 0;
            List<int> addedWidths = new List<int>();
            // Counts the widths of 640 or more before the native one, each once as the settings
            // dropdown lists them; if it is not found the index falls back to 0.
            foreach (Resolution res in resolutions)
            {
                if (res.width >= 640 && !addedWidths.Contains(res.width))
                {
                    addedWidths.Add(res.width);
                    if (res.width == nativeRes.width)
                    {
                        if (res.height == nativeRes.height)
                        {
                            break;
                        }
                    }
                    currentIndex++;
                }
            }
            if (currentIndex == addedWidths.Count)
            {
                currentIndex = 0;
            }
            PlayerPrefs.SetInt("resolution_dropdown", currentIndex);
        }

        if (onScreenResolutionSet != null ) onScreenResolutionSet();
    }
}
