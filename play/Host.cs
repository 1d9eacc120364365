/*
 * Drives the game from typed commands: it sets up the engine, registers the scenes, loads
 * Menuscene and runs two frames so the menu's Start has run. After that, each execute call parses
 * one command and turns it into input plus frames. Buttons are clicked during a frame, taps move
 * the mouse, and settings controls are changed directly. The click, tap and set commands look
 * objects up among the live objects by hierarchy path or name. Scenes.register has to run before
 * the first LoadScene, because the scene builders are only available to the engine once they are
 * registered.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads Menuscene, then carries out one typed command a line, running the
/// frames and feeding the player's input.
/// </summary>
public class Host
{
    /// <summary>
    /// One frame at 60 frames per second. The wait command turns seconds into a number of frames
    /// with this value: 0.5 seconds is Math.Round(0.5 / 0.01667), which is 30 frames.
    /// </summary>
    const float FrameTime = 1f / 60;

    public Host()
    {
        Engine.Reset();
        Scenes.register();
        SceneManager.LoadScene("Menuscene");
        Engine.Step(FrameTime); // loads the scene at its end
        Engine.Step(FrameTime); // its first frame: Start
    }

    /// <summary>Carries out one command; false once the game should end.</summary>
    public bool execute(string line)
    {
        // Splitting at the first space only lets the argument contain spaces, as in "set Anti
        // Aliasing 2" or "click Canvas/MainMenu/Start/Start". A blank line gives the command "",
        // which does nothing.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "": break;
            case "click": click(arg); break;
            case "tap": tap(arg); break;
            case "key":
                // Key names are matched without regard to case, so "key escape" presses
                // KeyCode.Escape.
                if (!Enum.TryParse(arg, true, out KeyCode key)) return fail("no key " + arg);
                Input.PressKey(key);
                Engine.Step(FrameTime);
                break;
            case "set": set(arg); break;
            case "wait":
                // The invariant culture makes "0.5" parse the same way under every locale.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return fail("wait SECONDS");
                // Zero or negative seconds, or anything under half a frame, runs no frames. The
                // loop stops early once the game asks to quit, so any frames left are skipped.
                for (int i = 0; i < Math.Round(seconds / FrameTime) && !Application.quitRequested; i++) Engine.Step(FrameTime);
                break;
            case "focus":
                if (arg != "on" && arg != "off") return fail("focus on|off");
                Engine.Focus(arg == "on");
                break;
            case "look": look(); break;
            case "quit": return false;
            default: return fail("unknown command " + words[0] + " (click, tap, key, set, wait, focus, look, quit)");
        }
        // After a command the session goes on until the game itself requests a quit, for example
        // through the menu's Exit button.
        return !Application.quitRequested;
    }

    /// <summary>
    /// A bad command only prints a message. It returns true so that the session keeps reading
    /// commands.
    /// </summary>
    static bool fail(string why)
    {
        Console.WriteLine("! " + why);
        return true;
    }

    /// <summary>
    /// Builds the path from the root down, for example "Canvas/Settings/CloseBtn".
    /// </summary>
    static string path(GameObject g) => g.transform.parent == null ? g.name : path(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>
    /// Returns the first T whose full path or own name equals what. Names such as "CloseBtn" repeat
    /// across dialogs, so only a full path picks one of them reliably.
    /// </summary>
    static T find<T>(string what) where T : Component =>
        Engine.liveObjects().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null && (path(c.gameObject) == what || c.name == what));

    /// <summary>A click on a button: the mouse is down over the UI for a frame, onClick after the Updates.</summary>
    static void click(string what)
    {
        // Only enabled buttons count. A button matches on its path or on the text of its first
        // child label, so "click Settings" finds the menu button whose label is "Settings".
        Button button = Engine.liveObjects().Select(g => g.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.enabled && (path(b.gameObject) == what || b.GetComponentInChildren<TextMeshProUGUI>()?.text == what));
        if (button == null)
        {
            fail("no button shown: " + what);
            return;
        }
        // Marks the pointer as over the UI for this frame's press, the way a real click on a
        // button would be seen.
        EventSystem.pointerOverUI = true;
        Input.PressMouse();
        // The listener runs within this one frame, after the Updates have seen the mouse press.
        Engine.Step(FrameTime, button.onClick.Invoke);
    }

    /// <summary>A click in the world at an object's (x, z) or at X Z; the mouse stays there.</summary>
    static void tap(string what)
    {
        // Two numbers are read as world X and Z, so "tap 3 -2" aims at (3, 0, -2). Anything else
        // is taken as an object's path or name.
        string[] xz = what.Split(' ');
        Vector3 at;
        if (xz.Length == 2 && float.TryParse(xz[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                           && float.TryParse(xz[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
            at = new Vector3(x, 0, z);
        else
        {
            Transform shown = find<Transform>(what);
            if (shown == null)
            {
                fail("nothing shown named " + what);
                return;
            }
            at = shown.position;
        }
        // World X and Z go straight into the mouse's screen X and Y.
        Input.mousePosition = new Vector3(at.x, at.z, 0);
        Input.PressMouse();
        Engine.Step(FrameTime);
    }

    /// <summary>A slider's or a dropdown's value, as a drag would set it.</summary>
    static void set(string arg)
    {
        // The value follows the last space, so the path may itself contain spaces. "set Anti
        // Aliasing 2" gives the path "Anti Aliasing" and the value 2. With no space, the whole
        // argument is parsed as the value.
        int split = arg.LastIndexOf(' ');
        string what = split > 0 ? arg.Substring(0, split) : arg;
        bool number = float.TryParse(arg.Substring(split + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
        // Falls back to a control anywhere under the named object, so a settings row's name such
        // as "Music" reaches the slider inside it.
        Slider slider = find<Slider>(what) ?? find<Transform>(what)?.GetComponentInChildren<Slider>();
        TMP_Dropdown dropdown = find<TMP_Dropdown>(what) ?? find<Transform>(what)?.GetComponentInChildren<TMP_Dropdown>();
        // A slider takes any value in its min to max range. A dropdown takes only a whole index
        // within its options, so 2 on the anti-aliasing dropdown picks "4x" and 2.5 fails. When
        // both controls are found and the value fits the slider, the slider wins.
        if (!number) fail("set PATH VALUE");
        else if (slider != null && value >= slider.minValue && value <= slider.maxValue) slider.value = value;
        else if (dropdown != null && value >= 0 && value < dropdown.options.Count && value % 1 == 0) dropdown.value = (int)value;
        else fail("no slider or dropdown " + what + " that takes " + arg.Substring(split + 1));
    }

    /// <summary>The screen: its settings, the loaded scenes, then each active object with what it shows.</summary>
    static void look()
    {
        Console.WriteLine("screen " + Screen.currentResolution.width + "x" + Screen.currentResolution.height
                          + (Screen.fullScreen ? " full screen" : " windowed") + ", anti-aliasing " + QualitySettings.antiAliasing);
        // Prints each loaded scene in turn, followed by its objects indented two spaces per level.
        foreach (Scene scene in SceneManager.loadedScenes)
        {
            Console.WriteLine("[" + scene.name + "]");
            foreach (GameObject root in scene.GetRootGameObjects()) print(root, 1);
        }
    }

    static void print(GameObject g, int depth)
    {
        // An inactive object is skipped together with everything under it.
        if (!g.activeInHierarchy) return;
        string shows = "";
        TextMeshProUGUI text = g.GetComponent<TextMeshProUGUI>();
        if (text != null && text.enabled)
            shows += " \"" + text.text.Substring(0, Math.Min(text.text.Length, text.maxVisibleCharacters)).Replace("\n", " / ") + "\"";
        TMP_Dropdown dropdown = g.GetComponent<TMP_Dropdown>();
        // Guards against an index past the options, such as a dropdown with no options, which
        // prints "[]".
        if (dropdown != null) shows += " [" + (dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "") + "]";
        Slider slider = g.GetComponent<Slider>();
        if (slider != null) shows += " = " + slider.value.ToString(CultureInfo.InvariantCulture);
        Image image = g.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) shows += " sprite " + image.sprite.name;
        SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.sprite != null) shows += " sprite " + sprite.sprite.name;
        AudioSource audio = g.GetComponent<AudioSource>();
        if (audio != null) shows += " volume " + audio.volume.ToString("0.###", CultureInfo.InvariantCulture);
        // Positions are printed only for nav agents and cameras.
        if (g.GetComponent<NavMeshAgent>() != null || g.GetComponent<Camera>() != null) shows += " at " + g.transform.position;
        if (g.layer == 8) shows += " highlighted";
        Console.WriteLine(new string(' ', depth * 2) + g.name + shows);
        for (int i = 0; i < g.transform.childCount; i++) print(g.transform.GetChild(i).gameObject, depth + 1);
    }
}
