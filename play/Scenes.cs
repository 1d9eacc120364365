/*
 * Builds every scene in code as a tree of objects with their components, fields and button
 * listeners. register creates the two shared option prefabs and registers a builder for the menu,
 * the game and each room under its scene name. Each builder runs when its scene loads. The room
 * builders are driven by the _items and _exits tables, which share room names as keys. The game
 * scene also uses those keys for its map entries. Assets are bare objects that carry only a name,
 * which is what look prints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes as the editor's scene files would hold them: objects, fields and button wiring.
/// Art, sound and fonts are blank placeholders that carry a name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each room's items, given as id and floor position X and Z. Each item's root stands at (x, 0,
    /// z).
    /// </summary>
    static readonly Dictionary<string, (string id, float x, float z)[]> _items = new Dictionary<string, (string, float, float)[]>
    {
        { "Bedroom", new[] { ("bed1", -5f, 5f), ("bed6", 5f, 5f), ("bed7", 5f, -5f) } },
        { "Hallway", new[] { ("hall1", -5f, 5f), ("hall5", 5f, 5f) } },
        { "Bathroom", new[] { ("bath1", -5f, 5f), ("bath2", 5f, 5f), ("bath4", 5f, -5f) } },
        { "Kitchen", new[] { ("k1", -5f, 5f), ("k9", 5f, 5f) } },
    };

    /// <summary>
    /// Each room's exits, given as the destination room and a door position near the edge of the 20
    /// x 20 floor. Every key in _items needs an entry here, because roomScene reads both tables for
    /// the same room.
    /// </summary>
    static readonly Dictionary<string, (string to, float x, float z)[]> _exits = new Dictionary<string, (string, float, float)[]>
    {
        { "Bedroom", new[] { ("Hallway", 0f, 9f) } },
        { "Hallway", new[] { ("Bedroom", 0f, -9f), ("Bathroom", -9f, 0f), ("Kitchen", 9f, 0f) } },
        { "Bathroom", new[] { ("Hallway", 9f, 0f) } },
        { "Kitchen", new[] { ("Hallway", -9f, 0f) } },
    };

    static GameObject _optionPrefab, _inspectPrefab;

    public static void register()
    {
        // Prefabs are made while no scene loads, so they belong to none.
        _optionPrefab = button("Option", null, "", null).gameObject;
        // Both prefabs are buttons with an empty label and no listener, so they can be copied and
        // wired later.
        _inspectPrefab = button("InspectOption", null, "", null).gameObject;
        Engine.RegisterScene("Menuscene", menuScene);
        Engine.RegisterScene("GameScene", gameScene);
        // Each iteration captures its own room, so each registered builder makes a different room.
        foreach (string room in _items.Keys) Engine.RegisterScene(room, () => roomScene(room));
    }

    static T asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>
    /// Transform.position is set in world space after parenting. That is why the child builders
    /// pass their parent's X and Z again to stay above it.
    /// </summary>
    static GameObject obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    static TextMeshProUGUI text(string name, GameObject parent, string value = "", bool active = true)
    {
        TextMeshProUGUI t = obj(name, parent, active: active).AddComponent<TextMeshProUGUI>();
        t.text = value;
        return t;
    }

    static Button button(string name, GameObject parent, string label, Action onClick)
    {
        GameObject g = obj(name, parent);
        g.AddComponent<TextMeshProUGUI>().text = label;
        Button b = g.AddComponent<Button>();
        // The listener calls the action stored at build time. When no action is given, none is
        // added.
        if (onClick != null) b.onClick.AddListener(() => onClick());
        return b;
    }

    static Image image(string name, GameObject parent, bool active = true)
    {
        return obj(name, parent, active: active).AddComponent<Image>();
    }

    static TMP_Dropdown dropdown(GameObject row, params string[] options)
    {
        TMP_Dropdown d = obj("Dropdown", row).AddComponent<TMP_Dropdown>();
        d.AddOptions(options.Select(o => new TMP_Dropdown.OptionData(o)).ToList());
        return d;
    }

    static Slider slider(GameObject row)
    {
        return obj("Slider", row).AddComponent<Slider>();
    }

    /// <summary>
    /// The menu gets only the music, effect, dialogue and footstep sources and the shared clips.
    /// The interaction clips are added in the game scene only.
    /// </summary>
    static void audio(bool withInteractionClips)
    {
        AudioManager am = obj("AudioManager").AddComponent<AudioManager>();
        AudioSource source(string name, string clip)
        {
            AudioSource s = obj(name, am.gameObject).AddComponent<AudioSource>();
            s.clip = asset<AudioClip>(clip);
            return s;
        }
        am.musicSource = source("Music", "bgm");
        am.sfxSource = source("Sfx", "");
        am.dialogueSource = source("Dialogue", "typing");
        am.footStepsSource = source("Footsteps", "footsteps");
        am.buttonClick = asset<AudioClip>("button_click");
        am.success = asset<AudioClip>("success");
        am.close = asset<AudioClip>("close");
        if (!withInteractionClips) return;
        am.water = asset<AudioClip>("water");
        am.flush = asset<AudioClip>("flush");
        am.paperUnfold = asset<AudioClip>("paper_unfold");
        am.poppyNoise = asset<AudioClip>("poppy_noise");
        am.creak = asset<AudioClip>("creak");
    }

    static void menuScene()
    {
        GameObject canvas = obj("Canvas");
        MenuBehaviour menu = canvas.AddComponent<MenuBehaviour>();

        menu.languageSelect = obj("LanguageSelect", canvas);
        // The English and Japanese buttons pass 0 and 1 to onLanguageSelected.
        button("English", menu.languageSelect, "English", () => menu.onLanguageSelected(0));
        button("Japanese", menu.languageSelect, "日本語", () => menu.onLanguageSelected(1));

        // The main menu, settings and credits start inactive, so look prints only the language
        // choice at first.
        menu.mainMenu = obj("MainMenu", canvas, active: false);
        text("Title", menu.mainMenu);
        GameObject start = obj("Start", menu.mainMenu);
        // Start and Load have empty labels, so they can only be clicked by path, for example
        // "Canvas/MainMenu/Start/Start".
        button("Start", start, "", menu.playGame);
        button("Load", start, "", menu.loadGame);
        button("Settings", menu.mainMenu, "Settings", menu.showSettings);
        button("Credits", menu.mainMenu, "Credits", menu.showCredits);
        button("Exit", menu.mainMenu, "Exit", menu.exit);

        menu.settingsDialog = obj("Settings", canvas, active: false);
        SettingsBehaviour settings = menu.settingsDialog.AddComponent<SettingsBehaviour>();
        // Each row names the object that holds one settings control next to its label. The path
        // Canvas/Settings/Music reaches the music slider.
        GameObject row(string name)
        {
            GameObject r = obj(name, menu.settingsDialog);
            text("Label", r);
            return r;
        }
        settings.musicSlider = slider(row("Music"));
        settings.sfxSlider = slider(row("Sfx"));
        settings.screenDropdown = dropdown(row("ScreenMode"), "Full screen", "Windowed");
        // The resolution dropdown starts with no options.
        settings.resDropdown = dropdown(row("Resolution"));
        // Indexes 0 to 3 give None, 2x, 4x and 8x.
        settings.aaDropdown = dropdown(row("Anti Aliasing"), "None", "2x", "4x", "8x");
        button("SaveBtn", menu.settingsDialog, "", settings.saveSettings);
        button("CloseBtn", menu.settingsDialog, "Close", menu.hideSettings);

        menu.creditsDialog = obj("Credits", canvas, active: false);
        text("Text", menu.creditsDialog, "A treasure hunt written and drawn by its developers.");
        button("CloseBtn", menu.creditsDialog, "Close", menu.hideCredits);

        audio(false);
        obj("ScreenResolutionManager").AddComponent<ScreenResolutionManager>();
        obj("EventSystem").AddComponent<EventSystem>();
    }

    static void gameScene()
    {
        GameObject player = obj("Player");
        player.AddComponent<NavMeshAgent>();
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.idleModel = obj("Idle", player);
        controller.animatedModel = obj("Running", player, active: false);
        controller.animatedModel.AddComponent<Animator>();
        player.AddComponent<MovementHandler>();

        // The main camera starts at (0, 10, -6), above and behind the origin, and receives the
        // player so it can follow.
        GameObject camera = obj("Main Camera", null, 0, 10, -6);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMovement>().player = player;
        camera.AddComponent<CameraBlit>();

        GameObject pet = obj("Pet", null, 2, 0, -2);
        pet.tag = "InteractableObject";
        InteractableBehaviour petInteractable = pet.AddComponent<InteractableBehaviour>();
        petInteractable.id = "pet";
        pet.AddComponent<NavMeshAgent>();
        pet.AddComponent<DynamicInteractableBehaviour>();
        // The pet's model is placed at the pet's own X and Z, half a unit up, because positions
        // here are world positions.
        GameObject petModel = obj("Model", pet, 2, 0.5f, -2);
        petModel.AddComponent<Animator>();
        // Taller than the items, so a tap on the pet reaches it wherever it stands.
        petModel.AddComponent<BoxCollider>().size = new Vector3(1, 5, 1);
        obj("Highlight", petModel, 2, 0.5f, -2);

        GameObject uiRoot = obj("UI");
        UIBehaviour ui = uiRoot.AddComponent<UIBehaviour>();
        TextAssetBehaviour fonts = uiRoot.AddComponent<TextAssetBehaviour>();
        fonts.enAsset = asset<TMP_FontAsset>("en_font");
        fonts.jpAsset = asset<TMP_FontAsset>("jp_font");

        ui.hudParent = obj("HUD", uiRoot);
        button("HomeBtn", ui.hudParent, "Home", ui.onHomeButtonClicked);
        Button mapBtn = button("MapBtn", ui.hudParent, "Map", ui.showMap);
        image("Indicator", mapBtn.gameObject, false);
        button("ClueBtn", ui.hudParent, "Clue", ui.onClueOpened);

        ui.lastInteractionParent = obj("LastInteractions", uiRoot);
        // Two rows of recent interactions. Each starts with the text "--", a background scaled to
        // zero width and a hidden check image.
        for (int i = 1; i <= 2; i++)
        {
            GameObject row = obj("Row" + i, ui.lastInteractionParent);
            text("Text", row, "--");
            image("Bg", row).transform.localScale = new Vector3(0, 1, 1);
            image("Correct", row).enabled = false;
        }

        ui.clueParent = obj("Clue", uiRoot, active: false);
        text("Text", obj("Paper", ui.clueParent));
        button("CloseBtn", ui.clueParent, "Close", ui.onClueClosed);

        ui.interactionsParent = obj("Interactions", uiRoot, active: false);
        text("Title", ui.interactionsParent);
        obj("Options", ui.interactionsParent);
        button("CloseBtn", ui.interactionsParent, "Close", ui.onInteractionsClosed);

        ui.dialogueParent = obj("Dialogue", uiRoot, active: false);
        DialogueBehaviour dialogue = ui.dialogueParent.AddComponent<DialogueBehaviour>();
        dialogue.charaText = text("Chara", ui.dialogueParent);
        dialogue.dialogueText = text("Line", ui.dialogueParent);

        ui.mapParent = obj("Map", uiRoot, active: false);
        foreach (string room in _items.Keys)
        {
            GameObject roomMap = obj(room, ui.mapParent);
            // Each map entry's Open button is labelled with the room name, so "click Kitchen"
            // reaches it.
            button("Open", roomMap, room, () => ui.onMapClicked(room));
            text("Locked", roomMap, "Locked");
        }
        button("CloseBtn", ui.mapParent, "Close", ui.mapClosed);

        ui.exitDialog = obj("ExitDialog", uiRoot, active: false);
        text("Title", ui.exitDialog);
        // The Yes button has no label and can only be clicked by path: UI/ExitDialog/YesBtn.
        button("YesBtn", ui.exitDialog, "", ui.showHome);
        button("NoBtn", ui.exitDialog, "No", ui.closeExit);

        ui.mask = image("Mask", uiRoot, false);
        text("Text", ui.mask.gameObject);

        ui.outroParent = obj("Outro", uiRoot, active: false);
        image("Bg", ui.outroParent);
        image("Image", ui.outroParent);
        text("endText", ui.outroParent, active: false);

        // The prefabs come from register, so every load of the game scene reuses the same two
        // objects.
        ui.interactionsPrefab = _optionPrefab;
        ui.inspectionPrefab = _inspectPrefab;
        ui.outroSprites = new List<Sprite> { asset<Sprite>("outro1"), asset<Sprite>("outro2"), asset<Sprite>("outro3") };

        InputManager input = obj("InputManager").AddComponent<InputManager>();
        input.uiRoot = uiRoot;
        input.dialogueParent = ui.dialogueParent;
        RoomsManager rooms = obj("RoomsManager").AddComponent<RoomsManager>();
        rooms.lockSprite = asset<Sprite>("lock");
        rooms.arrowSprite = asset<Sprite>("arrow");
        audio(true);
        obj("InteractionAudio").AddComponent<InteractionAudioBehaviour>();
        obj("SteamAchievements").AddComponent<SteamAchievementController>();
        obj("EventSystem").AddComponent<EventSystem>();
    }

    /// <summary>
    /// A 20 x 20 floor on layer 9; each item a tagged root with its model collider above the floor;
    /// each exit a root whose first child, named after the room it leads to, holds the sign.
    /// </summary>
    static void roomScene(string room)
    {
        // RoomData keeps two lists that run in parallel: entry i of names is an exit's destination
        // and entry i of points is its point.
        GameObject root = obj(room);
        RoomData data = root.AddComponent<RoomData>();
        data.names = new List<string>();
        data.points = new List<Vector3>();

        // A one-unit-thick box centred at y -0.5 puts the floor's top at y 0. It spans -10 to 10
        // in X and Z.
        GameObject floor = obj("Floor", root, 0, -0.5f, 0);
        floor.tag = "Floor";
        floor.layer = 9;
        floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);

        // Each item is approached 1.5 units toward -Z: bed1 at (-5, 5) is used from (-5, 0, 3.5).
        foreach ((string id, float x, float z) in _items[room])
            interactable(id, id, x, z, new Vector3(x, 0, z - 1.5f));

        foreach ((string to, float x, float z) in _exits[room])
        {
            // An exit is used at 0.8 of the way from the centre to its door. The Hallway door at
            // (0, 9) is used from (0, 0, 7.2), and its room point lies at (0, 0, 6.3).
            Transform target = interactable(to + "Door", "exit", x, z, new Vector3(x * 0.8f, 0, z * 0.8f));
            // Renaming the returned model, not the root, gives paths such as HallwayDoor/Hallway,
            // with the sign below it at height 2.
            target.gameObject.name = to;
            obj("Sign", target.gameObject, x, 2, z).AddComponent<SpriteRenderer>();
            data.names.Add(to);
            data.points.Add(new Vector3(x * 0.7f, 0, z * 0.7f));
        }
    }

    /// <summary>
    /// Makes a tagged root on the floor with a Model child one unit up. The model's 2 x 2 x 2 box
    /// spans y 0 to 2, and a Highlight child sits under it. The model is returned.
    /// </summary>
    static Transform interactable(string name, string id, float x, float z, Vector3 interactPos)
    {
        GameObject item = obj(name, null, x, 0, z);
        item.tag = "InteractableObject";
        InteractableBehaviour behaviour = item.AddComponent<InteractableBehaviour>();
        behaviour.id = id;
        behaviour.interactPos = interactPos;
        GameObject model = obj("Model", item, x, 1, z);
        model.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        obj("Highlight", model, x, 1, z);
        return model.transform;
    }
}
