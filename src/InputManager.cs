/*
 * Turns mouse and keyboard input into game events each frame. A left click fires the static
 * onClick and then raycasts from the camera. While the UI root reports showing, the click only
 * advances an open dialogue, and clicks over UI elements are ignored. Otherwise a hit on an
 * interactable or the floor raises onItemClicked or onFloorClicked. Space also advances an open
 * dialogue, and frames with neither input run a hover check that moves the hovered object into the
 * Selected layer. onPauseInput sets _disable, which blocks world clicks and movement keys.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
    float _speed = 3f;

    public static Action onClick;
    public GameObject uiRoot;
    public GameObject dialogueParent;
    
    GameObject _selectedObject;
    
    bool _disable;
    

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Fires before the disable check in handleClick, so subscribers hear clicks even while
            // input is paused; it needs at least one subscriber.
            onClick();
            handleClick();
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            if (dialogueParent.activeSelf)
            {
                DialogueBehaviour.onClick();
            }
        }
        else
        {
            Vector3 pos = Input.mousePosition;
            checkHover(pos);
        }

    }

    void OnEnable()
    {
        TreasureHuntEvents.onPauseInput += onDisableInput;
    }

    void OnDisable()
    {
        TreasureHuntEvents.onPauseInput -= onDisableInput;
    }

    void onDisableInput(bool disable)
    {
        _disable = disable;
    }
    
    void handleClick()
    {
        if (_disable)
            return;

        
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hitInfo = new RaycastHit();

        // The hit result is not checked; on a miss, hitInfo keeps its default with a null
        // collider, which is handled below.
        Physics.Raycast(ray, out hitInfo);

        if (uiRoot.GetComponent<UIBehaviour>().isShowing())
        {
            if (dialogueParent.activeSelf)
            {
                DialogueBehaviour.onClick();
            }

            return;

        }

        if (isClickingUI())
        {
            return;
        }

        if (hitInfo.collider != null)
        {
            // Interactable colliders sit on child objects, so the tag and component are looked up
            // on the collider's parent.
            Transform parent = hitInfo.collider.transform.parent;
            if (parent.CompareTag("InteractableObject"))
            {
                if (parent.GetComponent<InteractableBehaviour>() != null)
                {
                    TreasureHuntEvents.onItemClicked(parent.gameObject);
                }

            }
            else if (hitInfo.collider.gameObject.CompareTag("Floor"))
            {
                // Height is dropped to 0 so the destination lies on the floor plane.
                TreasureHuntEvents.onFloorClicked(new Vector3(hitInfo.point.x, 0, hitInfo.point.z));

            }
        }
    }

    void showDialog(GameObject gObj)
    {
        uiRoot.SetActive(true);
    }

    void moveToSelectedLayer(GameObject gObj)
    {
        if (_selectedObject != null)
        {
            changeObjectLayerTo(_selectedObject, "Default");

        }

        _selectedObject = gObj;
        changeObjectLayerTo(_selectedObject, "Selected");
    }

    void removeFromSelectedLayer()
    {
        if (_selectedObject != null)
        {
            changeObjectLayerTo(_selectedObject, "Default");
            _selectedObject = null;
        }
    }

    void changeObjectLayerTo(GameObject gObj, string newLayerName)
    {
        // Only the direct children of the object's first child change layer; deeper descendants
        // keep theirs.
        Transform model = gObj.transform.GetChild(0);
        for (int i = 0; i < model.transform.childCount; i++)
        {
            model.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer(newLayerName);
        }
    }

    bool isClickingUI()
    {
        if (Input.touchCount > 0)
        {
            return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }
        return EventSystem.current.IsPointerOverGameObject();
    }

    bool isMoveButtonPressed()
    {
        if (_disable)
        {
            return false;
        }
        
        return Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.D) ||
               Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) ||
               Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow);
    }
    
    Vector2 getMoveDirection()
    {
        Vector2 moveDir = new Vector2(0, 0);

        // A/Left wins over D/Right, and W/Up over S/Down, when both are held. Diagonals give an
        // unnormalised vector such as (-1, 1), of length about 1.41.
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            moveDir += new Vector2(-1, 0);
        }
        else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            moveDir += new Vector2(1, 0);
        }

        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            moveDir += new Vector2(0, 1);
        }
        else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            moveDir += new Vector2(0, -1);
        }

        return moveDir;
    }

    void checkHover(Vector2 pos)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hitInfo = new RaycastHit();

        Physics.Raycast(ray, out hitInfo);

        if (hitInfo.collider != null)
        {
            // Parents tagged InteractableObject or Exit go to the Selected layer, and any earlier
            // selection returns to Default first.
            if (hitInfo.collider.transform.parent.CompareTag("InteractableObject") ||
                hitInfo.collider.transform.parent.CompareTag("Exit"))
            {
                moveToSelectedLayer(hitInfo.collider.transform.parent.gameObject);
                return;
            }
        }
        
        removeFromSelectedLayer();
        
    
    }
    
}
