/*
 * Plays the game through the Host's typed commands and checks what the screen objects show, where
 * the player and camera stand, which scenes are loaded and which sound and achievement lines get
 * printed. PlayTest seeds a save and enters play through the menu at a chosen clue. Its helpers
 * look objects up by slash paths from a root object. The waits between commands give walks, fades
 * and tweens time to run before each check.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Helpers for playing through the Host's commands and reading the screen's objects.</summary>
public abstract class PlayTest : GameTest
{
    /// <summary>Continues a save at the clue with a history (newest first), closing the clue unless asked; returns what it printed.</summary>
    protected string startGame(int clue, bool close = true, params string[] history)
    {
        // The fields go onto the singleton and into the save file, because the menu's Continue
        // loads the game from that file. The history is appended after whatever the instance
        // already holds.
        GameState.getInstance().activeClueIndex = clue;
        GameState.getInstance().interactionHistory.AddRange(history);
        GameState.getInstance().saveToFile();
        // When close is false, the last command is an empty string, so the clue paper stays open
        // for the test to close.
        return run("click English", "click Continue", "wait 0.1", close ? "click UI/Clue/CloseBtn" : "");
    }

    /// <summary>
    /// Counts matches in everything printed since the test began, not only in the last run.
    /// Regex.Escape makes characters such as '.' match literally.
    /// </summary>
    protected int count(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

    /// <summary>
    /// A path that finds nothing throws a NullReferenceException here instead of returning null.
    /// </summary>
    protected static T get<T>(string path) where T : Component => find(path).GetComponent<T>();
    protected static string text(string path) => get<TextMeshProUGUI>(path).text;
    protected static bool shown(string path) => find(path).activeInHierarchy;
    /// <summary>
    /// Joins the scene names in the order SceneManager.loadedScenes gives them, e.g.
    /// "Bedroom,GameScene". The tests compare that exact order.
    /// </summary>
    protected static string scenes => string.Join(",", SceneManager.loadedScenes.Select(s => s.name));
    protected static string sign(string exit) => get<SpriteRenderer>(exit + "/Sign").sprite.name;
    protected static string[] options =>
        find("UI/Interactions/Options").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();

    protected static void at(string path, float x, float y, float z)
    {
        Vector3 p = find(path).transform.position;
        // Allows up to 0.05 units of distance and puts the actual position in the failure message.
        Assert.True(Vector3.Distance(p, new Vector3(x, y, z)) < 0.05f, path + " at " + p);
    }
}

public class GameplayTests : PlayTest
{
    [Fact]
    public void introTapsThroughMomsNoteToTheFirstClue()
    {
        run("click English", "click New game", "wait 1");
        Assert.Equal("Mom?", text("UI/Mask/Text"));
        run("tap 0 0", "wait 1");
        Assert.Equal("Is anybody home?", text("UI/Mask/Text"));
        run("tap 0 0", "wait 1");
        Assert.Equal("Looks like Mom left some kind of note for me.", text("UI/Mask/Text"));
        run("tap 0 0", "wait 1.2");
        Assert.False(shown("UI/Mask"));
        Assert.StartsWith("Tidy where you sleep.", text("UI/Clue/Paper/Text"));
    }

    [Fact]
    public void clueClosesAndReopensWithThePaperSound()
    {
        startGame(1);
        Assert.False(shown("UI/Clue"));
        Assert.Contains("♪ Sfx: paper_unfold", run("click UI/HUD/ClueBtn"));
        Assert.True(shown("UI/Clue"));
    }

    [Fact]
    public void floorTapWalksThePlayerThereWithTheCameraFollowing()
    {
        startGame(1);
        Assert.Contains("♪ Footsteps: footsteps", run("tap 3 -4", "wait 0.5"));
        Assert.True(shown("Player/Running"));
        Assert.False(shown("Player/Idle"));
        run("wait 1.5");
        at("Player", 3, 0, -4);
        // The camera keeps its offset (0, 10, -6) from the player: player (3, 0, -4) plus that
        // offset gives (3, 10, -10).
        at("Main Camera", 3, 10, -10);
        Assert.False(shown("Player/Running"));
    }

    [Fact]
    public void hoveredItemIsHighlightedUntilTheMouseMovesAway()
    {
        startGame(1);
        // Tapping an item also counts as hovering it. The highlight's layer is 8 while hovered and
        // returns to 0 once a floor tap moves the pointer away.
        run("tap bed6", "wait 0.1");
        Assert.Equal(8, find("bed6/Model/Highlight").layer);
        run("tap 0 -3", "wait 0.1");
        Assert.Equal(0, find("bed6/Model/Highlight").layer);
    }

    [Fact]
    public void itemTapWalksToItsSpotThenOffersInspectAndItsInteractions()
    {
        startGame(1);
        run("tap bed1", "wait 1");
        // One second in, the walk to the bed's spot has not finished and the menu stays hidden.
        // The menu opens only on arrival at (-5, 0, 3.5).
        Assert.False(shown("UI/Interactions"));
        run("wait 1");
        at("Player", -5, 0, 3.5f);
        Assert.Equal("Bed", text("UI/Interactions/Title"));
        Assert.Equal(new[] { "Inspect", "Make the bed", "Look under the bed" }, options);
    }

    [Fact]
    public void rightInteractionFadesRecordsAndOpensTheNextClue()
    {
        startGame(2);
        // On clue 2 the treat is the right answer. The fade shows its message, the success sound
        // follows, and the history panel lists the message newest first, with "--" in the empty
        // second row.
        Assert.Contains("♪ Sfx: poppy_noise", run("tap Pet", "click Give a treat", "wait 1.2"));
        Assert.Equal("You gave Poppy a treat.", text("UI/Mask/Text"));
        Assert.Contains("♪ Sfx: success", run("wait 1.2"));
        Assert.False(shown("UI/Mask"));
        Assert.Equal("You gave Poppy a treat.", text("UI/LastInteractions/Row1/Text"));
        Assert.Equal("--", text("UI/LastInteractions/Row2/Text"));
        run("wait 2.6");
        Assert.Equal(3, GameState.getInstance().activeClueIndex);
        Assert.StartsWith("Hall open!", text("UI/Clue/Paper/Text"));
        Assert.Contains("\"activeClueIndex\":3", File.ReadAllText(savePath));
        Assert.True(shown("UI/HUD/MapBtn/Indicator"));
    }

    [Fact]
    public void inspectShowsTheDialogueAdvancedByTapAndSpace()
    {
        startGame(1);
        run("tap bed1", "wait 2", "click Inspect");
        Assert.Equal("Me", text("UI/Dialogue/Chara"));
        Assert.Equal("My bed. Still warm.", text("UI/Dialogue/Line"));
        // A tap shows the next character's line and Space closes the panel after the last one. The
        // player does not move even though the tap hit the floor.
        run("tap 0 0");
        Assert.Equal("Mom's note", text("UI/Dialogue/Chara"));
        Assert.Equal("Make it before you go!", text("UI/Dialogue/Line"));
        run("key Space", "wait 0.5");
        Assert.False(shown("UI/Dialogue"));
        at("Player", -5, 0, 3.5f);
    }

    [Fact]
    public void openDoorFadesIntoTheHallwayAtItsSpawnPoint()
    {
        startGame(3);
        Assert.Equal("arrow", sign("HallwayDoor/Hallway"));
        // Clue 3 opens the hallway. The fade mask is up by 2.3 s, and one second later the hallway
        // has replaced the bedroom with the player at its spawn point.
        run("tap HallwayDoor", "wait 2.3");
        Assert.True(shown("UI/Mask"));
        run("wait 1");
        Assert.Equal("GameScene,Hallway", scenes);
        at("Player", 0, 0, -6.3f);
        Assert.Equal("arrow", sign("BedroomDoor/Bedroom"));
        Assert.Equal("lock", sign("KitchenDoor/Kitchen"));
    }

    [Fact]
    public void lockedDoorLeadsNowhere()
    {
        startGame(2);
        Assert.Equal("lock", sign("HallwayDoor/Hallway"));
        run("tap HallwayDoor", "wait 3");
        Assert.Equal("Bedroom,GameScene", scenes);
        Assert.False(shown("UI/Mask"));
    }

    [Fact]
    public void mapShowsWhichRoomsAreOpenAndTravelsToOne()
    {
        startGame(10);
        run("click UI/HUD/MapBtn");
        Assert.True(shown("UI/Map/Bathroom/Open"));
        Assert.False(shown("UI/Map/Kitchen/Open"));
        Assert.True(shown("UI/Map/Kitchen/Locked"));
        run("click Bathroom", "wait 1.5");
        Assert.False(shown("UI/Map"));
        Assert.Equal("GameScene,Bathroom", scenes);
        at("Player", 6.3f, 0, 0);
    }

    [Fact]
    public void homeAsksFirstThenShowsTheMainMenuDirectly()
    {
        startGame(1);
        run("click UI/HUD/HomeBtn");
        Assert.StartsWith("Return to home screen?", text("UI/ExitDialog/Title"));
        run("click No");
        Assert.False(shown("UI/ExitDialog"));
        run("click UI/HUD/HomeBtn", "click Yes", "wait 0.1");
        Assert.Equal("Menuscene", scenes);
        Assert.True(shown("Canvas/MainMenu"));
        Assert.False(shown("Canvas/LanguageSelect"));
    }

    [Fact]
    public void closingTheLastClueRunsTheOutroBackToTheMenu()
    {
        // Clue 34 is the last one. It is left open so that closing it starts the outro, which ends
        // on the thank-you text and returns to the menu three seconds later.
        startGame(34, false);
        Assert.Contains("♪ Music: bgm", run("click UI/Clue/CloseBtn", "wait 25"));
        Assert.Equal("Thank you for playing.", text("UI/Outro/endText"));
        run("wait 3");
        Assert.Equal("Menuscene", scenes);
        Assert.True(shown("Canvas/MainMenu"));
    }

    [Fact]
    public void achievementsUnlockWithTheLastNeededAction()
    {
        GameState state = GameState.getInstance();
        // With every interaction done except bed7a and bath4a, plus six inspected items, each
        // achievement is one action short, so starting the game unlocks nothing.
        state.interactedItems = GameModel.getInstance().interactions.Select(i => i.id).Where(id => id != "bed7a" && id != "bath4a").ToList();
        state.inspectedItems = new List<string> { "bed1", "bed6", "hall5", "bath1", "bath2", "k1" };
        Assert.DoesNotContain("🏆", startGame(10));
        // Inspecting bed7 makes the seventh distinct inspected item. Space closes that dialogue
        // before the storybook read, which unlocks bookworm.
        Assert.Contains("🏆 inspector_achievement", run("tap bed7", "wait 2.5", "click Inspect"));
        Assert.Contains("🏆 bookworm_achievement", run("key Space", "tap bed7", "click Read the storybook"));
        string last = run("wait 2.5", "click UI/HUD/MapBtn", "click Bathroom", "wait 2", "tap bath4", "wait 2.5", "click Flush the toilet");
        // Flushing the toilet is the last missing interaction, so this one action unlocks two
        // achievements.
        Assert.Contains("🏆 water_waster_achievement", last);
        Assert.Contains("🏆 interactor_achievement", last);
    }

    [Fact]
    public void petFollowsThePlayerAndOpensItsInteractionsAtOnce()
    {
        startGame(1);
        run("tap -6 -6", "wait 4");
        Assert.InRange(Vector3.Distance(find("Pet").transform.position, find("Player").transform.position), 1.5f, 2.05f);
        run("tap Pet");
        Assert.Equal("Poppy", text("UI/Interactions/Title"));
        Assert.Equal(new[] { "Pet Poppy", "Give a treat" }, options);
        // Tapping the pet while walking to bed7 must still end with Poppy's menu open and no
        // exception in the captured error output.
        run("click UI/Interactions/CloseBtn", "tap bed7", "wait 0.3", "tap Pet", "wait 5");
        Assert.Equal("Poppy", text("UI/Interactions/Title"));
        Assert.DoesNotContain("Exception", errors.ToString());
    }
}
