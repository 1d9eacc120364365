/*
 * Drives the in-game UI of a clue-solving flow: Start either shows the active clue at once or
 * plays a click-paced intro that ends by opening the clue. Events subscribed in OnEnable route a
 * reached item to an options panel whose buttons either open a dialogue or perform an interaction.
 * An interaction is pushed into a two-entry history in GameState, covered by a fade-to-black, then
 * checked against the active clue's answer; a match plays a solved animation, calls
 * GameState.onSolvedClue and reopens the clue panel. Closing the last clue starts the outro, which
 * ends by loading the menu scene. The mask image is shared by the intro, interaction,
 * room-transition and outro routines.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIBehaviour : MonoBehaviour
{
    public GameObject interactionsParent;
    public GameObject lastInteractionParent;
    public GameObject dialogueParent;
    public GameObject interactionsPrefab;
    public GameObject inspectionPrefab;
    public GameObject clueParent;
    public GameObject mapParent;
    public GameObject hudParent;
    public GameObject outroParent;
    public Image mask;
    public GameObject exitDialog;
    public List<Sprite> outroSprites;

    /// <summary>
    /// Used by showMap to decide which rooms are drawn as reachable.
    /// </summary>
    private RoomsManager _roomsMgr;
    /// <summary>
    /// Applies the font to each generated option label, with a flag set when the "lang" pref is
    /// "jp".
    /// </summary>
    private TextAssetBehaviour _textAsset;

    /// <summary>
    /// Gates onClick so clicks only set _hasClicked while the intro runs.
    /// </summary>
    private bool _isIntro;
    /// <summary>
    /// Set by clicks during the intro and cleared by introRoutine after each wait, so each wait is
    /// released by a click.
    /// </summary>
    private bool _hasClicked;

    private void Awake()
    {
        _textAsset = FindObjectOfType<TextAssetBehaviour>();
        _roomsMgr = FindObjectOfType<RoomsManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // A clue index above zero skips the intro; at index zero the intro plays and opens the
        // clue itself when it finishes.
        if (GameState.getInstance().activeClueIndex > 0)
        {
            onClueOpened();
        }
        else
        {
            StartCoroutine(introRoutine());
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// The events are static, so each handler added here is removed in OnDisable to stop a disabled
    /// or destroyed instance from still receiving them.
    /// </summary>
    private void OnEnable()
    {
        TreasureHuntEvents.onItemReached += showInteractions;
        TreasureHuntEvents.onExitRoomBegun += onRoomChanged;
        DialogueBehaviour.onDialogueClosed += dialogueClosed;
        TreasureHuntEvents.onRoomRevealed += onRoomRevealed;
        InputManager.onClick += onClick;
    }

    private void OnDisable()
    {
        TreasureHuntEvents.onItemReached -= showInteractions;
        TreasureHuntEvents.onExitRoomBegun -= onRoomChanged;
        DialogueBehaviour.onDialogueClosed -= dialogueClosed;
        TreasureHuntEvents.onRoomRevealed -= onRoomRevealed;
        InputManager.onClick -= onClick;
    }

    public bool isShowing()
    {
        // True while any overlay covers the view, including the mask during fades and the intro;
        // the clue panel is not counted.
        return interactionsParent.activeSelf || dialogueParent.activeSelf || exitDialog.activeSelf ||
               mapParent.activeSelf || mask.gameObject.activeSelf;
    }

    public void onHomeButtonClicked()
    {
        // The title and Yes label are filled again from TextUtils each time the dialog opens.
        exitDialog.SetActive(true);
        exitDialog.transform.Find("Title").GetComponent<TextMeshProUGUI>().text = TextUtils.getText(TextUtils.EXIT_DIALOG);
        exitDialog.transform.Find("YesBtn").GetComponentInChildren<TextMeshProUGUI>().text =
            TextUtils.getText(TextUtils.YES);
    }

    public void closeExit()
    {
        exitDialog.SetActive(false);
    }

    public void showHome()
    {
        // Sets isFirstLoad to 0 before leaving; the outro also ends here.
        PlayerPrefs.SetInt("isFirstLoad", 0);
        SceneManager.LoadScene("Menuscene");
    }

    private void showInteractions(string itemId)
    {
        // Options are instantiated under the "Options" child; onInteractionsClosed destroys them,
        // so the panel is rebuilt on every reach.
        interactionsParent.SetActive(true);
        var item = GameModel.getInstance().getItemForId(itemId);
        interactionsParent.GetComponentInChildren<TextMeshProUGUI>().text = item.name;

        // The Inspect option is added first, and only when the item has a non-empty dialogueId.
        if (item.dialogueId != null && item.dialogueId.Length > 0)
        {
            var option = Instantiate(inspectionPrefab);
            option.transform.parent = interactionsParent.transform.Find("Options");
            // Assigning transform.parent keeps the world transform, so the local scale is reset to
            // one after reparenting.
            option.transform.localScale = Vector3.one;
            
            option.GetComponentInChildren<TextMeshProUGUI>().text = TextUtils.getText("Inspect");
            option.GetComponentInChildren<Button>().onClick.AddListener(() => { onInspect(itemId); });

            _textAsset.applyFont(option.GetComponentInChildren<TextMeshProUGUI>(),
                PlayerPrefs.GetString("lang", "en").Equals("jp"));
        }

        foreach (var interaction in GameModel.getInstance().getInteractionsForItem(itemId))
        {
            var option = Instantiate(interactionsPrefab);
            option.transform.parent = interactionsParent.transform.Find("Options");
            option.transform.localScale = Vector3.one;
            option.GetComponentInChildren<TextMeshProUGUI>().text = interaction.text;
            // The foreach variable is fresh on each pass, so each button's lambda keeps its own
            // interaction id.
            option.GetComponentInChildren<Button>().onClick.AddListener(() => { onInteract(interaction.id); });

            _textAsset.applyFont(option.GetComponentInChildren<TextMeshProUGUI>(),
                PlayerPrefs.GetString("lang", "en").Equals("jp"));
        }
    }

    public void onInteractionsClosed()
    {
        var tr = interactionsParent.transform.Find("Options");
        // Destroy takes effect at the end of the frame, so childCount and the indexes stay stable
        // while this loop runs.
        for (var i = 0; i < tr.childCount; i++)
        {
            Destroy(tr.GetChild(i).gameObject);
        }

        interactionsParent.SetActive(false);
    }

    /// <summary>
    /// For the "jp" language the extra blank line after each part is left out.
    /// </summary>
    public void onClueOpened()
    {
        var isJapanese = PlayerPrefs.GetString("lang", "en").Equals("jp");

        clueParent.gameObject.SetActive(true);

        // The first child of clueParent is the clue card; it grows from zero to full size over
        // 0.25 seconds through DOTween.
        var clue = clueParent.transform.GetChild(0);
        clue.transform.localScale = Vector3.zero;
        clue.transform.DOScale(1.0f, 0.25f);

        var index = GameState.getInstance().activeClueIndex;
        var data = GameModel.getInstance().clues[index];

        var text = clue.GetComponentInChildren<TextMeshProUGUI>();
        text.text = data.text + "\n" + (isJapanese ? "" : "\n");

        // Each hint is added as a "-- " line only when non-empty, and the "Mom" text is appended
        // last as a signature.
        if (data.clue1.Length > 0)
            text.text += "<color=\"red\" >-- " + data.clue1 + "\n" + (isJapanese ? "" : "\n");
        if (data.clue2.Length > 0)
            text.text += "-- " + data.clue2 + "</color>\n" + (isJapanese ? "" : "\n");

        text.text += TextUtils.getText("Mom");

        AudioManager.playInteraction(InteractionAudioType.Paper);

        if (index == 34)
        {
            AudioManager.fadeMusic(true);
        }
    }

    public void onClueClosed()
    {
        // The outro starts only when the clue just closed is the last one in the list; the panel
        // is hidden in every case.
        if (GameState.getInstance().activeClueIndex == GameModel.getInstance().clues.Count - 1)
        {
            StartCoroutine(outro());
        }

        clueParent.gameObject.SetActive(false);
    }

    private void onInteract(string id)
    {
        // History is kept newest-first and capped at two: with [B, A], interacting C gives [C, B,
        // A] and then [C, B].
        GameState.getInstance().interactionHistory.Insert(0, id);
        if (GameState.getInstance().interactionHistory.Count > 2)
        {
            GameState.getInstance().interactionHistory.RemoveAt(2);
        }

        onInteractionsClosed();
        StartCoroutine(interactionRoutine(id));
        // The event is raised at once, while the fade routine is still running.
        TreasureHuntEvents.onInteracted(id);
    }

    private void drawLastInteractions()
    {
        var interactionHistory = GameState.getInstance().interactionHistory;
        // Slot 0 shows the newest interaction and slot 1 the one before; a slot without an entry
        // shows "--".
        var text_1 = "--";

        if (interactionHistory.Count > 0)
        {
            text_1 = GameModel.getInstance().getInteractionForId(interactionHistory[0]).passive;
        }

        var text_2 = "--";
        if (interactionHistory.Count > 1)
        {
            text_2 = GameModel.getInstance().getInteractionForId(interactionHistory[1]).passive;
        }

        lastInteractionParent.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>().text = text_1;
        lastInteractionParent.transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = text_2;

        // Only the newest slot gets the typing reveal.
        StartCoroutine(textRevealRoutine(lastInteractionParent.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>()));
    }

    private void verify()
    {
        var interactionHistory = GameState.getInstance().interactionHistory;
        var index = GameState.getInstance().activeClueIndex;
        var data = GameModel.getInstance().clues[index];

        var correct = true;

        // A two-part answer must match in the order performed: index i maps to answer[Count-1-i],
        // so with answer [X, Y] the history must be [Y, X], X done first.
        if (data.answer.Count == 2)
        {
            if (interactionHistory.Count != data.answer.Count)
            {
                // With fewer than two recorded interactions a two-part answer cannot be met, so
                // nothing happens.
                return;
            }

            for (var i = interactionHistory.Count - 1; i >= 0; i--)
            {
                correct &= data.answer[interactionHistory.Count - 1 - i].Equals(interactionHistory[i]);
            }
        }
        else if (data.answer.Count == 1)
        {
            // A one-part answer passes if it is either of the last two interactions.
            if (!interactionHistory.Contains(data.answer[0]))
            {
                correct = false;
            }
        }
        
        // With any other answer count, correct stays true and the clue counts as solved.
        if (correct)
        {
            StartCoroutine(onSolved());
        }
    }

    private void onInspect(string itemId)
    {
        onInteractionsClosed();
        // The dialogue panel is hidden again by the onDialogueClosed handler.
        dialogueParent.SetActive(true);
        var item = GameModel.getInstance().getItemForId(itemId);
        DialogueHolder dialog = DialogueModel.getInstance().getDialogueFor(item.dialogueId);
        DialogueBehaviour.onShowDialogue(dialog);
        TreasureHuntEvents.onInspected(itemId);
    }

    private void dialogueClosed()
    {
        dialogueParent.SetActive(false);
    }

    public void mapClosed()
    {
        mapParent.SetActive(false);
    }

    public void showMap()
    {
        mapParent.SetActive(true);

        var roomsData = GameModel.getInstance().rooms;
        foreach (var room in roomsData)
        {
            // Rooms without a child of the same name under mapParent are skipped; child 0 is shown
            // for reachable rooms, child 1 otherwise.
            var roomMap = mapParent.transform.Find(room.name);
            if (roomMap != null)
            {
                var interactable = _roomsMgr.canGoToRoom(room.name);
                roomMap.GetChild(0).gameObject.SetActive(interactable);
                roomMap.GetChild(1).gameObject.SetActive(!interactable);
            }
        }

        // Opening the map clears the indicator that onRoomRevealed turns on.
        hudParent.transform.Find("MapBtn/Indicator").gameObject.SetActive(false);
    }

    private void onRoomRevealed()
    {
        hudParent.transform.Find("MapBtn/Indicator").gameObject.SetActive(true);
    }

    private void onClick(){
        if(_isIntro){
            _hasClicked = true;
        }
    }

    /// <summary>
    /// Fades the mask to black over 0.5 seconds, shows the interaction's passive text, holds it,
    /// fades both out, then redraws the history and runs verify, so any solved animation follows
    /// the fade.
    /// </summary>
    private IEnumerator interactionRoutine(string interactionId)
    {
        var child = mask.transform.GetChild(0);
        mask.gameObject.SetActive(true);
        child.gameObject.SetActive(false);

        mask.color = new Color(0, 0, 0, 0);
        var t = 0.0f;
        while (t < 0.5f)
        {
            mask.color = new Color(0, 0, 0, t / 0.5f);
            t += Time.deltaTime;
            yield return null;
        }

        // The loop stops once t passes 0.5, so the last frame's alpha may be below 1; full black
        // is set explicitly.
        mask.color = new Color(0, 0, 0, 1);
        yield return new WaitForSeconds(0.5f);

        child.gameObject.SetActive(true);
        child.GetComponent<TextMeshProUGUI>().color = Color.white;
        var text = GameModel.getInstance().getInteractionForId(interactionId).passive;
        child.GetComponent<TextMeshProUGUI>().text = text;
        yield return new WaitForSeconds(0.5f);

        t = 0.0f;
        while (t < 0.5f)
        {
            mask.color = new Color(0, 0, 0, 1 - t / 0.5f);
            child.GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, 1 - t / 0.5f);
            t += Time.deltaTime;
            yield return null;
        }

        mask.color = new Color(0, 0, 0, 0);
        yield return null;
        mask.gameObject.SetActive(false);

        drawLastInteractions();
        verify();
    }

    public void onMapClicked(string roomName)
    {
        // The room transition is not started here; it runs from the onExitRoomBegun subscription.
        TreasureHuntEvents.onExitRoom(roomName);
        mapClosed();
    }

    private void onRoomChanged(string currentRoom)
    {
        StartCoroutine(roomTransitionRoutine());
    }

    private IEnumerator onSolved(){
        AudioManager.onSuccess();

        drawLastInteractions();
        
        var t = 0.0f;
        // For each history slot in turn, the Bg grows along x from 0 to 1 over 0.25 seconds, then
        // the Correct tick is shown and jumps once with power 5 for 0.5 seconds.
        for(var i = 0;i < lastInteractionParent.transform.childCount; i++){
            t = 0.0f;
            var child = lastInteractionParent.transform.GetChild(i);
            var bg = child.transform.Find("Bg");
            while(t < 0.25f){
                bg.localScale = new Vector3(t / 0.25f,1,1);
                t += Time.deltaTime;
                yield return null;
            }

            bg.localScale = new Vector3(1,1,1);
            var tick = child.Find("Correct");
            tick.GetComponent<Image>().enabled = true;
            tick.DOJump(tick.transform.position + new Vector3(0,1,0),5,1,0.5f,true);
            yield return new WaitForSeconds(0.25f);
        }

        yield return new WaitForSeconds(1.5f);
        // The pause of 1.5 seconds lets the ticks be seen before GameState updates.
        GameState.getInstance().onSolvedClue();

        // Slots are reset to their hidden state so the next solve can animate them again.
        for(var i = 0;i < lastInteractionParent.transform.childCount; i++){
            var child = lastInteractionParent.transform.GetChild(i);
            child.transform.Find("Bg").localScale = new Vector3(0,1,1);
            child.Find("Correct").GetComponent<Image>().enabled = false;
        }

        drawLastInteractions();

        TreasureHuntEvents.onClueSolved();
        // Reopens the clue panel for whatever activeClueIndex GameState now holds.
        onClueOpened();
    }

    /// <summary>
    /// Reveals count characters per frame: a 5-character text with count 2 shows 0, 2, 4, 6, taking
    /// three frames, then is clamped to the full length.
    /// </summary>
    private IEnumerator textRevealRoutine(TextMeshProUGUI tmp, int count = 2){
        // Dialogue audio plays only while the text is being revealed.
        AudioManager.playDialogue(true);

        var textStr = tmp.text;

        tmp.maxVisibleCharacters = 0;
        while (tmp.maxVisibleCharacters < textStr.Length)
        {
            tmp.maxVisibleCharacters += count;
            yield return null;
        }
        
        AudioManager.playDialogue(false);
        tmp.maxVisibleCharacters = textStr.Length;

        yield return null;
    }

    /// <summary>
    /// Same fade as interactionRoutine without text: 0.5 seconds to black, 0.5 seconds held, 0.5
    /// seconds back.
    /// </summary>
    private IEnumerator roomTransitionRoutine()
    {
        var child = mask.transform.GetChild(0);
        mask.gameObject.SetActive(true);
        child.gameObject.SetActive(false);

        mask.color = new Color(0, 0, 0, 0);
        var t = 0.0f;
        while (t < 0.5f)
        {
            mask.color = new Color(0, 0, 0, t / 0.5f);
            t += Time.deltaTime;
            yield return null;
        }

        mask.color = new Color(0, 0, 0, 1);
        yield return new WaitForSeconds(0.5f);

        t = 0.0f;
        while (t < 0.5f)
        {
            mask.color = new Color(0, 0, 0, 1 - t / 0.5f);
            t += Time.deltaTime;
            yield return null;
        }

        mask.color = new Color(0, 0, 0, 0);
        yield return null;
        mask.gameObject.SetActive(false);
    }

    private IEnumerator outro(){

        AudioManager.playMusic(true);
        // Input is paused for the rest of the game, since the outro ends by loading the menu.
        TreasureHuntEvents.onPauseInput(true);
        
        var camera = Camera.main;
        var t = 0.0f;

        mask.gameObject.SetActive(true);
        mask.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "";
        mask.color = new Color(0, 0, 0, 0);
        while (t < 4.0f)
        {
            // The zoom shrinks by 0.01 per frame, so the total zoom over four seconds depends on
            // the frame rate.
            camera.orthographicSize -= 0.01f;
            t += Time.deltaTime;
            yield return null;
        }
        
        yield return new WaitForSeconds(0.5f);

        outroParent.SetActive(true);

        var endText = outroParent.transform.Find("endText");
        var bg = outroParent.transform.Find("Bg");
        var img = outroParent.transform.Find("Image").GetComponent<Image>();

        t = 0.0f;
        while (t < 0.5f)
        {
            bg.GetComponent<Image>().color = new Color(0, 0, 0, t / 0.5f);
            t += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(2f);

        // Indexes 0 to 2 are used, so outroSprites needs at least three entries; each call takes
        // about 5.5 seconds.
        yield return StartCoroutine(fadeImageInOut(img, 0));
        yield return StartCoroutine(fadeImageInOut(img, 1));
        yield return StartCoroutine(fadeImageInOut(img, 2));

        endText.gameObject.SetActive(true);
        endText.GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, 0);
        endText.GetComponent<TextMeshProUGUI>().text = TextUtils.getText("the_end");
        t = 0.0f;
        while (t < 0.5f)
        {
            endText.GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, t / 0.5f);
            t += Time.deltaTime;
            yield return null;
        }

        AudioManager.fadeMusic(true);

        // The end text holds for three seconds before returning to the menu scene.
        yield return new WaitForSeconds(3f);
        showHome();
    }

    /// <summary>
    /// Shows three lines one character per frame, each waiting for a click, then fades the mask and
    /// text out over one second and opens the first clue.
    /// </summary>
    private IEnumerator introRoutine()
    {
        _isIntro = true;

        mask.gameObject.SetActive(true);
        var textObj = mask.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>();
        textObj.text = TextUtils.getText("Mom") + "?";
        yield return textRevealRoutine(textObj,1);

        _hasClicked = false;
        while(!_hasClicked){
            yield return null;
        }

        // Cleared before the next reveal, so a click made while it types also releases the
        // following wait.
        _hasClicked = false;

        textObj.text = TextUtils.getText("is_anyone_home");
        yield return textRevealRoutine(textObj,1);

        while(!_hasClicked){
            yield return null;
        }
        
        _hasClicked = false;

        textObj.text = TextUtils.getText("mom_left_note");
        yield return textRevealRoutine(textObj,1);


        while(!_hasClicked){
            yield return null;
        }

        _hasClicked = false;

        float t = 0;
        while(t < 1){
            mask.color = new Color(0,0,0,1 - t);
            textObj.color = new Color(1,1,1,1 - t);
            t += Time.deltaTime;
            yield return null;
        }

        mask.gameObject.SetActive(false);

        // One frame passes after hiding the mask before the clue panel opens.
        yield return null;

        onClueOpened();
        // Cleared only after the clue opens, so clicks up to that point are still recorded.
        _isIntro = false;
    }

    /// <summary>
    /// Fades the given sprite in over one second, holds four seconds, and fades it out over half a
    /// second.
    /// </summary>
    private IEnumerator fadeImageInOut(Image image, int index){
        image.sprite = outroSprites[index];

        //fade in
        var t = 0.0f;
        var interval = 1.0f;
        while(t < interval){
            image.GetComponent<Image>().color = new Color(1,1,1,t/interval);
            t += Time.deltaTime;
            yield return null;            
        }

        yield return new WaitForSeconds(4.0f);

        //fade out
        t = 0;
        interval = 0.5f;
        while(t < interval){
            image.GetComponent<Image>().color = new Color(1,1,1,1-t/interval);
            t += Time.deltaTime;
            yield return null;            
        }
    }
}
