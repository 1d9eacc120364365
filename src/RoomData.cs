using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the points and names lists for a room; nothing here keeps their lengths in step.
/// </summary>
public class RoomData : MonoBehaviour
{
    public List<Vector3> points;
    public List<string> names;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
