/*
 * Holds the player's progress as one shared instance, saved as JSON to save.dat under
 * Application.persistentDataPath. getInstance builds the instance on first use from that file, or
 * from constructor defaults when the file is absent or unreadable. deleteInstance drops the
 * instance, so the next getInstance reads the file again. onSolvedClue advances the clue counter
 * and writes the file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

[System.Serializable]
public class GameState
{
    /// <summary>
    /// Null until the first getInstance call, and null again after deleteInstance.
    /// </summary>
    private static GameState _state = null;
    public List<string> interactionHistory;
    public int activeClueIndex;
    public string currentRoom;

    public List<string> interactedItems;
    public List<string> inspectedItems;


    public static GameState getInstance()
    {
        if(_state == null)
        {
            _state = getGameState();
        }

        return _state;
    }

    public static void deleteInstance()
    {
        _state = null;
    }

    public GameState()
    {
        interactionHistory = new List<string>();
        interactedItems = new List<string>();
        inspectedItems = new List<string>();
        currentRoom = "Bedroom";
    }

    private static GameState getGameState()
    {
        GameState gameState = new GameState();

        string path = "save.dat";
        path = Application.persistentDataPath + "/" + path;

        if (File.Exists(path))
        {
            try
            {
                GameState loaded = JsonUtility.FromJson<GameState>(File.ReadAllText(path));
                // A null result keeps the default state built above.
                if (loaded != null) gameState = loaded;
            }
            catch (ArgumentException)
            {
                gameState = new GameState();
            }
        }

        return gameState;
    }

    public void saveToFile()
    {
        string path = "save.dat";
        path = Application.persistentDataPath + "/" + path;

        File.WriteAllText(path, JsonUtility.ToJson(this));
    }

    public void onSolvedClue()
    {
        activeClueIndex += 1;
        // Clearing here means the history only holds interactions since the last solved clue.
        interactionHistory.Clear();
        // Going from 33 to 34 skips the write, so the file keeps 33.
        if (activeClueIndex < 34)
        {
            saveToFile();
        }
    }
}
