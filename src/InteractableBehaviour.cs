using UnityEngine;

public class InteractableBehaviour : MonoBehaviour
{
    public string id;
    /// <summary>
    /// The position the player walks to before interacting. An id of "exit" makes
    /// CharacterController treat this object as a room exit.
    /// </summary>
    public Vector3 interactPos;

    public bool modify;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
