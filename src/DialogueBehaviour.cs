using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Sits on the dialogue panel and shows one line at a time: each detail's speaker with its lines in
/// turn. onClick advances; after the last line onDialogueClosed is raised.
/// </summary>
public class DialogueBehaviour : MonoBehaviour
{
    public static Action<DialogueHolder> onShowDialogue;
    public static Action onClick;
    public static Action onDialogueClosed;

    public TextMeshProUGUI charaText;
    public TextMeshProUGUI dialogueText;

    private DialogueHolder _dialogue;
    private int _detailIndex;
    private int _lineIndex;

    private void OnEnable()
    {
        onShowDialogue += showDialogue;
        onClick += nextLine;
    }

    private void OnDisable()
    {
        onShowDialogue -= showDialogue;
        onClick -= nextLine;
    }

    void showDialogue(DialogueHolder dialogue)
    {
        _dialogue = dialogue;
        _detailIndex = 0;
        _lineIndex = 0;
        showLine();
    }

    void nextLine()
    {
        _lineIndex++;
        if (_lineIndex >= _dialogue.dialogues[_detailIndex].dialogues.Length)
        {
            _lineIndex = 0;
            _detailIndex++;
        }

        if (_detailIndex >= _dialogue.dialogues.Length)
        {
            onDialogueClosed();
            return;
        }

        showLine();
    }

    void showLine()
    {
        DialogueDetail detail = _dialogue.dialogues[_detailIndex];
        charaText.text = detail.chara;
        dialogueText.text = detail.dialogues[_lineIndex];
    }
}
