/*
 * Localizes UI strings. getText reads the lang preference and looks the key up in the Japanese
 * table when it is jp, and in the English table otherwise. Both tables use the same keys, so a key
 * added to one must also be added to the other.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TextUtils
{
    /// <summary>
    /// Key constants for callers; each equals a key present in both tables.
    /// </summary>
    public static string EXIT_DIALOG = "exit_dialog";
    public static string YES = "yes";
    

    public static Dictionary<string, string> jpDict = new Dictionary<string, string>
    {
        {"Mom", "母さん" },
        {"Inspect", "情報" },
        {"exit_dialog", "メニューに戻りますか。今までのプログレスは保存しました。" },
        {"yes", "はい" },
        {"start", "最初から" },
        {"load", "続く" },
        {"music_volume" , "BGM" },
        {"sfx_volume" , "SFX" },
        {"screen_mode" , "スクリーンモード" },
        {"full_screen" , "フルスクリーン" },
        {"windowed" , "ウインドウ" },
        {"resolution", "解像度" },
        {"anti_aliasing", "アンチエイリアスモード" },
        {"none", "-" },
        {"save", "保存" },
        { "kilis_treasure", "キリの宝" },
        {"the_end", "ありがとうございます。" },
        {"is_anyone_home","誰かがいるのか？" },
        {"mom_left_note","これは。。。お母さんからメッセージ?" },

    };

    public static Dictionary<string, string> enDict = new Dictionary<string, string>
    {
        { "Mom", "Mom" },
        { "Inspect", "Inspect" },
        { "exit_dialog", "Return to home screen? Your progress will be saved." },
        { "yes", "Yes" },
        { "start", "New game" },
        { "load", "Continue" },
        { "music_volume" , "Music Volume" },
        { "sfx_volume" , "SFX Volume" },
        { "screen_mode" , "Screen mode" },
        { "full_screen" , "Full screen" },
        { "windowed" , "Windowed" },
        { "resolution", "Resolution" },
        { "anti_aliasing", "Anti Aliasing" },
        { "none" , "None" },
        {"save", "Save" },
        { "kilis_treasure", "Kili's Treasure" },
        {"the_end", "Thank you for playing." },
        {"is_anyone_home","Is anybody home?" },
        {"mom_left_note","Looks like Mom left some kind of note for me." }
    };

    /// <summary>
    /// Indexing the dictionary throws KeyNotFoundException for a key missing from the chosen table;
    /// there is no fallback to the other language. Example: with lang jp, getText("save") returns
    /// the jpDict entry, and any other lang value returns the enDict entry.
    /// </summary>
    public static string getText(string textEn)
    {
        string lang = PlayerPrefs.GetString("lang", "en");
        if (lang.Equals("jp")) return jpDict[textEn];
        return enDict[textEn];
    }
}
