/*
 * Moves the player in response to TreasureHuntEvents: floor clicks and item clicks steer the
 * NavMeshAgent. Arriving near an item raises onItemReached, or onExitRoom for the item whose id is
 * exit. Update watches the agent to detect arrival, swap between the running and idle models, and
 * turn the body to face its travel. A separate moveTo path stops the agent and drives the
 * transform directly in a coroutine, consulting an optional MovementHandler for blocked positions.
 * After a room change the agent is warped to a RoomData spawn point chosen by the previous room's
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CharacterController : MonoBehaviour
{
    float _speed = 15;

    Vector3 _pos;
    bool _isRunning;
    bool _stop;
    bool _isAuto;
    bool _isMovingTowardsItem;
    GameObject _clickedItem;
    public GameObject animatedModel;
    public GameObject idleModel;
    Vector3 _prevPos;
    
    void Start()
    {
        _prevPos = transform.position;
    }
    
    void Update()
    {
        // Arrival means being within 0.25 units while a path exists; only then does a pending item
        // click complete.
        if (GetComponent<NavMeshAgent>().remainingDistance < 0.25f && GetComponent<NavMeshAgent>().hasPath)
        {

            if (_isMovingTowardsItem)
            {
                _isMovingTowardsItem = false;
                handleItemClick();

            }
            
            toggleMovement(false);
        }
        else
        {
            if (GetComponent<NavMeshAgent>().hasPath)
            {
                Vector3 diff = (transform.position - _prevPos).normalized;
                // Y is zeroed so facing follows horizontal travel since the last frame and the
                // model stays upright; a frame without travel keeps the facing.
                diff = new Vector3(diff.x, 0, diff.z);
                if (diff.magnitude > 0) transform.rotation = Quaternion.LookRotation(diff, Vector3.up);
                _prevPos = transform.position;
            }

        }


    }

    void OnEnable()
    {
        TreasureHuntEvents.onFloorClicked += navigateTo;
        TreasureHuntEvents.onItemClicked += onItemClicked;
        TreasureHuntEvents.onRoomChanged += onRoomChanged;
    }

    void OnDisable()
    {
        TreasureHuntEvents.onFloorClicked -= navigateTo;
        TreasureHuntEvents.onItemClicked -= onItemClicked;
        TreasureHuntEvents.onRoomChanged -= onRoomChanged;
    }

    public void resume()
    {
        _stop = false;
    }

    void stop()
    {
        _stop = true;
    }

    void navigateTo(Vector3 pos)
    {
        _isMovingTowardsItem = false;
        _clickedItem = null;
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        agent.isStopped = false;
        agent.destination = pos;
        toggleMovement(true);
        

    }

    void onItemClicked(GameObject gObj)
    {
        _clickedItem = gObj;

        InteractableBehaviour interactable = gObj.GetComponent<InteractableBehaviour>();

        Vector3 interactPos = interactable.interactPos;

        bool reachable = Vector3.Distance(transform.position, interactPos) < 1;
        // Items carrying their own NavMeshAgent, or any item whose interact point is under 1 unit
        // away, are handled at once without walking; the non-short-circuit | evaluates both sides.
        if (gObj.GetComponent<NavMeshAgent>() != null | reachable)
        {
            handleItemClick();
        }
        else
        {
            GetComponent<NavMeshAgent>().isStopped = false;
            GetComponent<NavMeshAgent>().destination = interactPos;
            _isMovingTowardsItem = true;
            toggleMovement(true);
        }
    }

    void handleItemClick()
    {
        string id = _clickedItem.GetComponent<InteractableBehaviour>().id;

        if (!id.Equals("exit"))
        {
            TreasureHuntEvents.onItemReached(id);
        }
        else
        {
            // Exits pass the name of their first child object as the room argument.
            TreasureHuntEvents.onExitRoom(_clickedItem.transform.GetChild(0).name);

        }
        _clickedItem = null;
        _isMovingTowardsItem = false;
        toggleMovement(false);
    }

    public void moveTo(Vector3 pos)
    {

        if (canMove(pos))
        {
            // Halts the agent so it does not steer against the coroutine. A call while the
            // coroutine runs only retargets _pos, which the running loop reads each frame.
            GetComponent<NavMeshAgent>().isStopped = true;
            _pos = pos;
            if (!_isRunning)
            {
                StartCoroutine(moveRoutine());
            }
        }
    }

    void onRoomChanged(string prevRoom, string newRoom)
    {
        RoomData data = FindObjectOfType<RoomData>();
        // RoomData.points is indexed by the position of the previous room in RoomData.names; an
        // unknown name falls back to the first point.
        int index = data.names.IndexOf(prevRoom);
        if (index == -1)
        {
            index = 0;
        }
        Debug.Log("prev room "+prevRoom+ " index "+index + " pos "+transform.position);
        GetComponent<NavMeshAgent>().Warp(data.points[index]);
    }

    IEnumerator moveRoutine()
    {
        MovementHandler moveHandler = GetComponent<MovementHandler>();

        _isRunning = true;
        yield return new WaitForSeconds(0.1f);
        // This is the step taken each frame: a fixed step of 0.02 times speed 15 gives 0.3 units.
        // The loop ends within two steps (0.6 units) and then snaps to the target.
        float distPerFrame = Time.fixedDeltaTime * _speed;
        while (Vector3.Distance(transform.position, _pos) > 2 * distPerFrame)
        {
            Vector3 dir = (_pos - transform.position).normalized;
            Vector3 nextPos = transform.position + distPerFrame * dir;

            if (moveHandler != null)
            {
                // Probes a point four steps ahead; the | keeps _stop set once any probe fails or
                // stop() was called.
                _stop = _stop | !moveHandler.canMove(nextPos + 3 * distPerFrame * dir);
            }
            

            if (_stop)
            {
                break;
            }
            transform.position += distPerFrame * dir;

            transform.rotation = Quaternion.LookRotation(dir, Vector3.up);

            yield return null;
        }

        if (!_stop)
        {
            transform.position = _pos;
        }

        // Reset here so the next moveTo starts unblocked.
        _stop = false;
        _isRunning = false;
    }

    bool canMove(Vector3 pos)
    {
        bool canIGo = true;
        if (GetComponent<MovementHandler>() != null)
        {
            canIGo &= GetComponent<MovementHandler>().canMove(pos);
        }

        return canIGo;

    }

    void toggleMovement(bool start)
    {
        animatedModel.SetActive(start);
        idleModel.SetActive(!start);
        animatedModel.GetComponent<Animator>().SetBool("isRunning", start);
        AudioManager.playFootsteps(start);
    }


}
