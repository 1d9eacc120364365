/*
 * Static tables of display options: preset resolutions, and the antialiasing sample counts that
 * SettingsBehaviour picks using the antialiasing dropdown value.
 */
using UnityEngine;

public static class SettingsConfig
{
	public static Vector2Int[] resolutions = { new Vector2Int(640, 480),
                                        new Vector2Int(800, 600),
                                        new Vector2Int(1024, 768),
                                        new Vector2Int(1152,720),
                                        new Vector2Int(1280,800),
                                        new Vector2Int(1400,900),
											   new Vector2Int(2560,1600),
											   new Vector2Int(2880,1800)
	};

	public static int[] antialiasing = new int[] { 0, 2, 4, 8 };
}
