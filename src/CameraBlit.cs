using UnityEngine;

public class CameraBlit : MonoBehaviour
{
    public float intensity;
    public Material material;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Awake()
    {
        
    }

    /// <summary>
    /// Copies the rendered image to the destination unchanged.
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination);
    }
}
