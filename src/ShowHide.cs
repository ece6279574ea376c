using UnityEngine;

// Shows and hides an object's renderer from dialogue commands
public class ShowHide : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    /// <summary>
    /// Dialogue scripts call this by the command name "ShowItem"; renaming the string breaks those
    /// scripts, while renaming the method does not.
    /// </summary>
    [Yarn.Unity.YarnCommand("ShowItem")]
    public void ShowItem()
    {
        // Show the renderer
        Debug.Log("Showing");
        // Only the renderer is toggled, so the object stays active and its scripts and colliders
        // keep running while hidden.
        GetComponent<Renderer>().enabled = true;
    }
    
    [Yarn.Unity.YarnCommand("HideItem")]
    public void HideItem()
    {
        // Hide the renderer
        Debug.Log("Hiding");
        GetComponent<Renderer>().enabled = false;
    }
}
