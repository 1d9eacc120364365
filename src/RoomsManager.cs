/*
 * Gates movement between room scenes on clue progress and swaps those scenes at runtime. It
 * listens for exit and clue-solved events and compares each room's clueIndex from GameModel with
 * GameState.activeClueIndex. Based on that, each exit gets an arrow or a lock sprite. A room
 * change unloads the current room scene, loads the target additively and makes it active. It then
 * records the new room in GameState, so a later save resumes there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomsManager : MonoBehaviour
{
    /// <summary>
    /// Local copy of the loaded room's scene name, kept in step with GameState.currentRoom by
    /// changeRoomRoutine.
    /// </summary>
    private string currentRoom;
    public Sprite lockSprite;
    public Sprite arrowSprite;
    // Start is called before the first frame update
    void Start()
    {
        currentRoom = GameState.getInstance().currentRoom;
        changeRoomSprite();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps the static events from
        // calling a disabled or destroyed manager.
        TreasureHuntEvents.onExitRoom += onExit;
        TreasureHuntEvents.onClueSolved += onClueSolved;
    }

    private void OnDisable()
    {
        TreasureHuntEvents.onExitRoom -= onExit;
        TreasureHuntEvents.onClueSolved -= onClueSolved;
    }

    private void onExit(string roomName)
    {
        if (canGoToRoom(roomName))
        {
            StartCoroutine(changeRoomRoutine(roomName));
        }
    }

    /// <summary>
    /// Only the first room with a matching name is checked, and an unknown name returns false.
    /// Example: with activeClueIndex 3, a room with clueIndex 3 is open and one with clueIndex 4 is
    /// locked.
    /// </summary>
    public bool canGoToRoom(string roomName)
    {
        GameModel gameModel = GameModel.getInstance();
        foreach (Room r in gameModel.rooms)
        {
            if (r.name.Equals(roomName))
            {
                if (GameState.getInstance().activeClueIndex >= r.clueIndex)
                {
                    return true;
                }
                break;
            }
        }
        return false;
    }

    private void onClueSolved()
    {
        int activeClueIdx = GameState.getInstance().activeClueIndex;
        foreach(Room r in GameModel.getInstance().rooms)
        {
            // A room whose clueIndex equals the new index has just become reachable, so the reveal
            // event fires at most once per solved clue.
            if(r.clueIndex == activeClueIdx)
            {
                TreasureHuntEvents.onRoomRevealed();
                break;
            }
        }
        changeRoomSprite();
    }

    private void changeRoomSprite()
    {
        GameObject[] interactableObjects = GameObject.FindGameObjectsWithTag("InteractableObject");
        foreach (GameObject obj in interactableObjects)
        {
            // An exit object's first child is named after the room it leads to, and that name is
            // passed to canGoToRoom.
            if (obj.GetComponent<InteractableBehaviour>() != null && obj.GetComponent<InteractableBehaviour>().id.Equals("exit")) //get exit object
            {
                Transform targetRoom = obj.transform.GetChild(0);
                bool isRoomAccessible = canGoToRoom(targetRoom.name);
                SpriteRenderer sr = targetRoom.GetComponentInChildren<SpriteRenderer>();
                if (sr != null)
                {
                    if (isRoomAccessible)
                    {
                        sr.sprite = arrowSprite;
                    }
                    else
                    {
                        sr.sprite = lockSprite;
                    }
                }
            }
        }
    }

    private IEnumerator changeRoomRoutine(string roomName)
    {
        TreasureHuntEvents.onExitRoomBegun(currentRoom);
        // Gives listeners of onExitRoomBegun time to act before the scene is unloaded.
        yield return new WaitForSeconds(0.75f);
        SceneManager.UnloadScene(currentRoom);
        LoadSceneParameters loadParam = new LoadSceneParameters(LoadSceneMode.Additive);
        Scene newScene = SceneManager.LoadScene(roomName, loadParam);
        yield return null; //wait for room to load...
        // Making the new room the active scene means newly created objects go into it and its
        // lighting settings apply.
        SceneManager.SetActiveScene(newScene);

        // Raised before currentRoom is updated, so the first argument is still the room being
        // left.
        TreasureHuntEvents.onRoomChanged(currentRoom, roomName);

        currentRoom = roomName;
        // Only the in-memory state changes here; nothing is written to disk until a save.
        GameState.getInstance().currentRoom = roomName;

        changeRoomSprite();
    }
}
