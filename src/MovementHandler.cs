using UnityEngine;

public class MovementHandler : MonoBehaviour
{
    private int _groundLayerMask;

    // Start is called before the first frame update
    void Start()
    {
        //get mask for ray; it can only collide with floor layer
        _groundLayerMask = 1 << 9;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// True only if a ray dropped from 50 units above the position hits a collider on layer 9 that
    /// is tagged Floor.
    /// </summary>
    public bool canMove(Vector3 pos)
    {
        RaycastHit hit;
        // The ray starts 50 units up and reaches 1000, so floors from 50 above to about 950 below
        // the point are found.
        Ray ray = new Ray(pos + new Vector3(0, 50, 0), Vector3.down); //cast from high above the position going straight down
        // the 1000 is the distance of the ray
        if(Physics.Raycast(ray, out hit, 1000, _groundLayerMask))
        {
            if (hit.collider != null)
            {
                if (hit.collider.CompareTag("Floor"))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
