/*
 * Checks game rules one part at a time: answers against the last two interactions, rooms opening
 * by clue index, solving and saving limits, model lookups, text by language pref, which settings a
 * save applies, dialogue paging, achievements and sound clips, and gradient timing. PlayTest
 * classes enter play through the menu, and GameTest classes call singletons and components
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Xunit;

public class VerifyTests : PlayTest
{
    /// <summary>Clue 1 is bed7b then bed6a; clue 7 is bed6b alone, passing as either of the last two.</summary>
    [Theory]
    [InlineData(1, "bed7b", "bed6a", 2, "")]
    [InlineData(1, "bed6a", "bed7b", 1, "bed7b,bed6a")]
    [InlineData(7, "bed6b,bed7b", "bed1a", 8, "")]
    [InlineData(7, "bed7b,bed6b", "bed1a", 7, "bed1a,bed7b")]
    public void answerIsCheckedAgainstTheLastTwoInteractions(int clue, string saved, string id, int clueAfter, string historyAfter)
    {
        startGame(clue, true, saved.Split(','));

        // The item to tap is the interaction id without its last letter ("bed6a" taps bed6), and
        // the option clicked is that interaction's text from the model.
        run("tap " + id.Substring(0, id.Length - 1), "wait 3", "click " + GameModel.getInstance().getInteractionForId(id).text, "wait 5");

        // History is newest first and keeps two entries. On clue 1, saved bed7b then bed6a is the
        // right order and advances. On clue 7, saved "bed7b,bed6b" plus bed1a gives "bed1a,bed7b"
        // with bed6b dropped, so the answer fails. Saved "bed6b,bed7b" plus bed1a leaves bed6b
        // second-newest, which passes and clears the history.
        Assert.Equal(clueAfter, GameState.getInstance().activeClueIndex);
        Assert.Equal(historyAfter, string.Join(",", GameState.getInstance().interactionHistory));
    }
}

public class RoomAndModelTests : GameTest
{
    [Theory]
    [InlineData("Attic", 34, false)]
    [InlineData("Kitchen", 19, false)]
    [InlineData("Kitchen", 20, true)]
    public void roomIsOpenFromItsClueIndex(string room, int clue, bool open)
    {
        GameState.getInstance().activeClueIndex = clue;
        // The kitchen opens at clue 20, not 19. The attic stays closed even at clue 34.
        Assert.Equal(open, new GameObject("Rooms").AddComponent<RoomsManager>().canGoToRoom(room));
    }

    [Fact]
    public void solvingClearsHistoryAndStopsSavingAt34()
    {
        GameState state = GameState.getInstance();
        state.activeClueIndex = 32;
        state.onSolvedClue();
        state.interactionHistory.Add("bed1b");
        state.onSolvedClue();

        // Solving at 32 saves clue 33, and solving again reaches 34 and clears the history in
        // memory. A fresh instance still reads 33, so the second solve wrote nothing.
        Assert.Equal(34, state.activeClueIndex);
        Assert.Empty(state.interactionHistory);
        GameState.deleteInstance();
        Assert.Equal(33, GameState.getInstance().activeClueIndex);
    }

    [Fact]
    public void unknownIdsAreNotFound()
    {
        GameModel model = GameModel.getInstance();
        Assert.Null(model.getItemForId("sofa"));
        Assert.Null(model.getInteractionForId("sofa1a"));
        // Unknown ids give null from the two single lookups, but getInteractionsForItem throws
        // instead.
        Assert.Throws<NullReferenceException>(() => model.getInteractionsForItem("sofa"));
    }

    [Theory]
    [InlineData(null, "Yes")]
    [InlineData("fr", "Yes")]
    [InlineData("jp", "はい")]
    public void textFollowsTheLanguagePref(string lang, string expected)
    {
        if (lang != null) PlayerPrefs.SetString("lang", lang);
        // No pref and the unsupported "fr" both fall back to English. An unknown key throws
        // KeyNotFoundException.
        Assert.Equal(expected, TextUtils.getText(TextUtils.YES));
        Assert.Throws<KeyNotFoundException>(() => TextUtils.getText("no_such_key"));
    }
}

public class SettingsTests : GameTest
{
    /// <summary>Stored: 1024x768, windowed, 2x; only a changed anti-aliasing choice is applied.</summary>
    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 4)]
    public void saveAppliesOnlyChangedChoices(int aa, int samples)
    {
        PlayerPrefs.SetInt("resolution_dropdown", 2);
        PlayerPrefs.SetInt("screen_dropdown", 1);
        PlayerPrefs.SetInt("antialiasing_dropdown", 1);
        QualitySettings.antiAliasing = 0;
        Screen.SetResolution(1920, 1080, true);

        run("click English", "click Settings", "set Canvas/Settings/Anti Aliasing " + aa, "click Canvas/Settings/SaveBtn");

        // The stored choices are 2, 1 and 1. Choosing 1 again leaves anti-aliasing at the 0 set
        // above, and choosing 2 applies 4 samples. In both cases the unchanged resolution and
        // screen mode are not applied, so 1920 wide full screen remains.
        Assert.Equal(samples, QualitySettings.antiAliasing);
        Assert.Equal(aa, PlayerPrefs.GetInt("antialiasing_dropdown"));
        Assert.Equal(1920, Screen.currentResolution.width);
        Assert.True(Screen.fullScreen);
    }
}

public class DialogueTests : PlayTest
{
    [Fact]
    public void linesShowInOrderAndCloseAfterTheLast()
    {
        startGame(1);
        GameObject panel = find("UI/Dialogue");
        // The panel is activated by hand because onShowDialogue is called directly. Each Space
        // shows the next line, moving to the next character after the last line, and closes the
        // panel after "c".
        panel.SetActive(true);
        string shown() => panel.transform.Find("Chara").GetComponent<TextMeshProUGUI>().text + ": " +
                          panel.transform.Find("Line").GetComponent<TextMeshProUGUI>().text;

        DialogueBehaviour.onShowDialogue(new DialogueHolder { dialogues = new[] {
            new DialogueDetail { chara = "Me", dialogues = new[] { "a", "b" } },
            new DialogueDetail { chara = "Mom", dialogues = new[] { "c" } } } });

        foreach (string line in new[] { "Me: a", "Me: b", "Mom: c" })
        {
            Assert.True(panel.activeSelf);
            Assert.Equal(line, shown());
            run("key Space");
        }
        Assert.False(panel.activeSelf);
    }
}

public class AchievementTests : PlayTest
{
    /// <summary>A held achievement is neither set nor stored again.</summary>
    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 0)]
    public void bookwormNeedsAllThreeReads(bool held, int lines)
    {
        if (held) Steamworks.SteamUserStats.SetAchievement("bookworm_achievement");
        startGame(1);

        TreasureHuntEvents.onInteracted("bed7a");
        TreasureHuntEvents.onInteracted("bed6a");
        Assert.Equal(0, count("🏆 bookworm"));
        TreasureHuntEvents.onInteracted("hall5a");
        TreasureHuntEvents.onInteracted("bed1a");
        // bed7a and bed6a alone unlock nothing. Adding hall5a and bed1a prints the achievement
        // once, or not at all when it was already held.
        Assert.Equal(lines, count("🏆 bookworm"));
    }

    [Fact]
    public void inspectorCountsDistinctItems()
    {
        startGame(1);

        foreach (string id in new[] { "bed1", "bed6", "bed7", "hall5", "bath1", "bath2", "bath2" })
            TreasureHuntEvents.onInspected(id);
        Assert.Equal(0, count("🏆 inspector"));
        TreasureHuntEvents.onInspected("k1");
        // The repeated bath2 counts once, so six distinct items unlock nothing and k1, the
        // seventh, does.
        Assert.Equal(1, count("🏆 inspector"));
    }

    [Theory]
    [InlineData("bed6a", "paper_unfold")]
    [InlineData("bed1a", "creak")]
    [InlineData("bath1b", "water")]
    [InlineData("bath4a", "flush")]
    [InlineData("peta", "poppy_noise")]
    public void interactionTypePicksTheClip(string id, string clip)
    {
        startGame(1);
        int from = output.ToString().Length;

        TreasureHuntEvents.onInteracted(id);

        // Only output printed after from is read and trimmed, so the interaction must print
        // exactly this one sound line.
        Assert.Equal("♪ Sfx: " + clip, output.ToString().Substring(from).Trim());
    }
}

public class GradientTests : GameTest
{
    /// <summary>Keys (red, first), (green, 0.25), (blue, 1) over 2 s from black.</summary>
    [Theory]
    [InlineData(0f, 1f)]
    [InlineData(0.125f, 0f)]
    public void stepsLastTheirShareOfTheDuration(float first, float redAtStart)
    {
        SpriteRenderer sr = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        sr.color = Color.black;
        Gradient gradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, first),
            new GradientColorKey(new Color(0, 1, 0), 0.25f), new GradientColorKey(new Color(0, 0, 1), 1) } };

        Sequence s = sr.DOGradientColor(gradient, 2);

        // The sequence lasts the full 2 s whatever the first key's time. A red key at 0 shows at
        // once, while a red key at 0.125 is reached only after 0.25 s, so the start is still
        // black. Green at 0.25 is reached after 30 frames (0.5 s), and blue at 1 after 90 more.
        Assert.Equal(2f, s.Duration(false), 4);
        Assert.Equal(new Color(redAtStart, 0, 0).ToString(), sr.color.ToString());
        for (int i = 0; i < 30; i++) Engine.Step(1f / 60);
        Assert.Equal(new Color(0, 1, 0).ToString(), sr.color.ToString());
        for (int i = 0; i < 90; i++) Engine.Step(1f / 60);
        Assert.Equal(new Color(0, 0, 1).ToString(), sr.color.ToString());
    }
}
