/*
 * Checks GameState persistence: a clue solved with one interaction recorded comes back from a
 * fresh instance as clue 1 with an empty history, and an unparsable save file gives a fresh state
 * at clue 0 in the Bedroom.
 */
using System.IO;
using Xunit;

public class GameStateTests : GameTest
{
    [Fact]
    public void solvedClueIsReadBackByAFreshInstance()
    {
        GameState.getInstance().interactionHistory.Add("bed1a");
        GameState.getInstance().onSolvedClue();
        GameState.deleteInstance();

        GameState state = GameState.getInstance();
        Assert.Equal(1, state.activeClueIndex);
        Assert.Empty(state.interactionHistory);
    }

    [Fact]
    public void malformedSaveStartsAFreshState()
    {
        File.WriteAllText(savePath, "{ not json");

        GameState state = GameState.getInstance();
        Assert.Equal(0, state.activeClueIndex);
        Assert.Equal("Bedroom", state.currentRoom);
    }
}
