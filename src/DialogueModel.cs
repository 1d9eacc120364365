/*
 * Loads the dialogue JSON from Resources as "dialogue_jp" when the saved language is "jp", and as
 * "dialogue" otherwise. The result is cached until deleteInstance is called. Dialogues are looked
 * up by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogueModel
{
    private static DialogueModel _model;

    public List<DialogueHolder> dialogues;

    /// <summary>
    /// A lazy singleton like GameModel; deleteInstance makes the next call reload it in the current
    /// language.
    /// </summary>
    public static DialogueModel getInstance()
    {
        if (_model == null)
        {
            _model = loadDialogueModelFromFile();
        }

        return _model;
    }

    public static void deleteInstance()
    {
        _model = null;
    }

    private static DialogueModel loadDialogueModelFromFile()
    {
        string fileName = "dialogue";
        if (PlayerPrefs.GetString("lang", "en").Equals("jp"))
        {
            fileName = "dialogue_jp";
        }

        string jsonString = (Resources.Load(fileName) as TextAsset).text;
        return JsonUtility.FromJson<DialogueModel>(jsonString);
    }

    /// <summary>
    /// A linear scan that returns the first holder whose id matches, or null when none does.
    /// </summary>
    public DialogueHolder getDialogueFor(string id)
    {
        foreach (DialogueHolder holder in dialogues)
        {
            if (holder.id.Equals(id))
            {
                return holder;
            }
        }

        return null;
    }
}
