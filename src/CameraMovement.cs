/*
 * Keeps the camera at the offset from the player it had at Awake, following every frame unless
 * SetPaused(true) holds it in place.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public GameObject player;
    Vector3 _diff;
    bool _paused;
    
    void Awake ()
    {
        _diff = transform.position - player.transform.position;
    }
    
    void Start()
    {
        
    }

    private void Update()
    {
        if (!_paused)
        {
            transform.position = player.transform.position + _diff;
        }
    }

    public void SetPaused(bool b)
    {
        _paused = b;
    }
}
