/*
 * Lazily loads the game data once from a JSON TextAsset in Resources and serves it as a shared
 * instance with lookups by id or name. The file is model, or model_jp when the saved lang
 * preference is jp. That choice is made on first access only, so a later language change does not
 * reload. Lookups scan the lists in order and return the first match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameModel
{
    private static GameModel _model;

    public List<Clue> clues;
    public List<Item> items;
    public List<Interaction> interactions;
    public List<Room> rooms;

    public static GameModel getInstance()
    {
        if (_model == null)
        {
            _model = loadGameModelFromFile();
        }

        return _model;
    }
    
    private static GameModel loadGameModelFromFile()
    {

        string fileName = "model";
        if (PlayerPrefs.GetString("lang", "en").Equals("jp"))
        {
            fileName = "model_jp";
        }
        
        // Throws if the resource is missing, since the as-cast then yields null.
        string jsonString = (Resources.Load(fileName) as TextAsset).text;
        return JsonUtility.FromJson<GameModel>(jsonString);
    }

    public List<Interaction> getInteractionsForItem(string itemId)
    {
        Item item = getItemForId(itemId);
        List<Interaction> interactions = new List<Interaction>();
        // An unknown item id throws here because getItemForId returns null; unknown interaction
        // ids add null entries to the result.
        foreach (var interactionId in item.interactions)
        {
            Interaction i = getInteractionForId(interactionId);
            interactions.Add(i);
        }

        return interactions;
    }

    public Item getItemForId(string itemId)
    {
        foreach (Item item in items)
        {
            if (item.id.Equals(itemId))
            {
                return item;
            }
        }

        return null;
    }

    public Interaction getInteractionForId(string id)
    {
        foreach (Interaction interaction in interactions)
        {
            if (interaction.id.Equals(id))
            {
                return interaction;
            }
        }

        return null;
    }

    public int getRoomIndex(string roomName)
    {
        // Returns the list position of the first room with this name, or rooms.Count when none
        // matches, for example 3 for three rooms.
        int roomIndex = 0;
        foreach (Room room in rooms)
        {
            if (room.name.Equals(roomName))
            {
                break;
            }
            roomIndex++;
        }

        return roomIndex;
    }
}

[Serializable]
public class Clue
{
    public string id;
    public string text;
    public string clue1;
    public string clue2;
    public List<string> answer;
}

[Serializable]
public class Item
{
    public string id;
    public string name;
    public List<string> interactions;
    public string dialogueId;
}

[Serializable]
public class Interaction
{
    public string id;
    public string text;
    public string passive;
    public string type = "creak";
}

[Serializable]
public class Room
{
    public string id;
    public string name;
    public int clueIndex;
}
