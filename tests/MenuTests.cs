/*
 * Checks the menu scene through Host commands: the language choice and its stored pref, New game
 * and Continue against the save file, settings and their prefs, credits and exit, the first-run
 * resolution, music timing and focus, and Japanese text and font. Several tests call restart to
 * show that a value outlasts a run, read back from prefs or the save in the same data folder.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests : PlayTest
{
    [Fact]
    public void languageChoiceShowsTheMainMenuWithContinueOnlyWithASave()
    {
        Assert.True(shown("Canvas/LanguageSelect"));
        run("click English");
        Assert.Equal("en", PlayerPrefs.GetString("lang"));
        Assert.False(shown("Canvas/LanguageSelect"));
        Assert.Equal("Kili's Treasure", text("Canvas/MainMenu/Title"));
        Assert.Equal("New game", text("Canvas/MainMenu/Start/Start"));
        // Continue is hidden until a save exists. Saving and then restarting with the same data
        // folder makes it appear.
        Assert.False(shown("Canvas/MainMenu/Start/Load"));
        GameState.getInstance().saveToFile();
        restart();
        run("click English");
        Assert.Equal("Continue", text("Canvas/MainMenu/Start/Load"));
    }

    [Fact]
    public void newGameDeletesTheSaveAndOpensTheBedroom()
    {
        GameState.getInstance().activeClueIndex = 5;
        GameState.getInstance().saveToFile();
        // New game deletes the clue-5 save and starts at clue 0 in the bedroom.
        run("click English", "click New game", "wait 0.1");
        Assert.False(File.Exists(savePath));
        Assert.Equal("Bedroom,GameScene", scenes);
        Assert.Equal(0, GameState.getInstance().activeClueIndex);
    }

    [Fact]
    public void continueResumesAtTheSolvedClueWithoutIntroAlsoAfterARestart()
    {
        // Solves clue 0 from a new game (intro taps, then making the bed), goes home and
        // continues. The restart then checks the same state read back from the save file.
        run("click English", "click New game", "wait 1", "tap 0 0", "wait 1", "tap 0 0", "wait 1", "tap 0 0", "wait 2",
            "click UI/Clue/CloseBtn", "tap bed1", "wait 2", "click Make the bed", "wait 5",
            "click UI/HUD/HomeBtn", "click Yes", "wait 0.1", "click Continue", "wait 0.1");
        resumedAtClue1();
        restart();
        run("click English", "click Continue", "wait 0.1");
        resumedAtClue1();
    }

    [Fact]
    public void continueResumesInTheRoomWhereTheGameWasSaved()
    {
        startGame(3);
        // Solving the closet clue in the hallway saves that room, so Continue after a restart
        // opens the hallway, and its door leads back to the bedroom.
        run("tap HallwayDoor", "wait 6", "tap hall1", "wait 5", "click Open the closet", "wait 6");
        restart();
        run("click English", "click Continue", "wait 0.5", "click UI/Clue/CloseBtn");
        Assert.Equal("Hallway,GameScene", scenes);
        run("tap BedroomDoor", "wait 6");
        Assert.Equal("GameScene,Bedroom", scenes);
    }

    void resumedAtClue1()
    {
        Assert.Equal(1, GameState.getInstance().activeClueIndex);
        Assert.StartsWith("Open small", text("UI/Clue/Paper/Text"));
        Assert.False(shown("UI/Mask"));
    }

    [Fact]
    public void savedSettingsReachTheSoundAndScreenAndOutlastARestart()
    {
        run("click English", "click Settings", "set Canvas/Settings/Music 0.5", "set Canvas/Settings/Sfx 0.75",
            "set Canvas/Settings/ScreenMode 1", "set Canvas/Settings/Anti Aliasing 2", "click Canvas/Settings/SaveBtn");
        Assert.False(shown("Canvas/Settings"));
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.False(Screen.fullScreen);
        // The Sfx volume takes the slider value as it is, while the music slider's 0.5 gives a
        // volume of 0.1. Anti Aliasing choice 2 means 4 samples.
        Assert.Equal(0.1f, get<AudioSource>("AudioManager/Music").volume, 4);
        Assert.Equal(0.75f, get<AudioSource>("AudioManager/Sfx").volume);
        Assert.StartsWith("screen 1920x1080 windowed, anti-aliasing 4\n", run("look"));
        restart();
        string settings = run("click English", "click Settings", "look");
        Assert.Contains("Slider = 0.5\n", settings);
        Assert.Contains("[Windowed]", settings);
        Assert.Contains("[4x]", settings);
    }

    [Fact]
    public void creditsOpenAndCloseAndExitEndsTheGame()
    {
        run("click English", "click Credits");
        Assert.True(shown("Canvas/Credits"));
        run("click Canvas/Credits/CloseBtn");
        Assert.False(shown("Canvas/Credits"));
        // execute returns false for Exit, and the game asks the application to quit.
        Assert.False(host.execute("click Exit"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void firstRunStoresTheNativeResolution()
    {
        run("wait 0.1", "click English", "click Settings");
        // The first run stores the dropdown index whose option reads the native 1920x1080.
        Assert.Equal(6, PlayerPrefs.GetInt("resolution_dropdown", -1));
        TMP_Dropdown resolution = get<TMP_Dropdown>("Canvas/Settings/Resolution/Dropdown");
        Assert.Equal("1920x1080", resolution.options[resolution.value].text);
    }

    [Fact]
    public void musicStartsAfterTenToFourteenSecondsAndMutesWithoutFocus()
    {
        Assert.DoesNotContain("♪ Music: bgm", run("wait 9.9"));
        // Music starts between 10 and 14.1 seconds. Losing focus mutes it, and regaining focus
        // restores 0.05.
        Assert.Contains("♪ Music: bgm", run("wait 4.2"));
        run("focus off");
        Assert.Equal(0f, get<AudioSource>("AudioManager/Music").volume);
        run("focus on");
        Assert.Equal(0.05f, get<AudioSource>("AudioManager/Music").volume, 4);
    }

    [Fact]
    public void japanesePlayShowsJapaneseMenuAndClueInTheJapaneseFontAndTheNextRunKeepsIt()
    {
        GameState.getInstance().activeClueIndex = 1;
        GameState.getInstance().saveToFile();
        run("click 日本語");
        Assert.Equal("キリの宝", text("Canvas/MainMenu/Title"));
        Assert.Equal("最初から", text("Canvas/MainMenu/Start/Start"));
        run("click 続く", "wait 0.1");
        TextMeshProUGUI clue = get<TextMeshProUGUI>("UI/Clue/Paper/Text");
        Assert.Equal("開けてから読んで。\n<color=\"red\" >-- 引き出し→本棚。\n母さん", clue.text);
        Assert.Equal("jp_font", clue.font.name);
        run("click UI/HUD/HomeBtn", "click はい");
        // The stored language makes the next run skip the language choice and show the main menu
        // in Japanese.
        restart();
        Assert.True(shown("Canvas/MainMenu"));
        Assert.Equal("キリの宝", text("Canvas/MainMenu/Title"));
    }
}
