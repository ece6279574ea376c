using UnityEngine;

/// <summary>
/// A clickable sprite that crossfades the main camera to targetPosition and darkens while hovered.
/// </summary>
public class SwitchViewButton : MonoBehaviour
{
    //Reference to our sprite renderer
    SpriteRenderer spriteRenderer;

    //Reference to main camera
    [SerializeField] Camera mainCamera;

     //Reference to move_camera.cs script
     Move_camera mcScript;

    //The camera position we move to when we click the object
    [SerializeField] Vector2 targetPosition;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        mcScript = mainCamera.GetComponent<Move_camera>();
    }

    //Click the button to change the camera postion
    void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Each click starts a new crossfade, even one already in progress.
            mcScript.DoCrossfade(targetPosition);
        }
      
    }

    //Change the colour over the button to indicate it is interactable
    void OnMouseEnter()
    {
        // Half brightness marks the hover; leaving sets it back to white.
        spriteRenderer.color = new Color(0.5f, 0.5f, 0.5f);
    }

    void OnMouseExit()
    {
        spriteRenderer.color = new Color(1f, 1f, 1f);
    }


}
