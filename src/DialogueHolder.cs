/*
 * Serializable shapes for dialogue data: an id plus per-character entries of lines, emotions,
 * options and an auto flag.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogueHolder
{
    public string id;
    public DialogueDetail[] dialogues;
}

[Serializable]
public class DialogueDetail
{
    public string chara;
    public string[] dialogues;
    public string[] emotions;
    public string[] options;
    public bool auto;
}
