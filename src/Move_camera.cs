using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quad fades in over transitionTime; when done the main camera jumps to camera2's spot and
/// the quad turns clear.
/// </summary>
public class Move_camera : MonoBehaviour
{

    [SerializeField] RenderTexture renderTexture;
    [SerializeField] RawImage screenQuad;

    //Camera we switch to
    [SerializeField] Camera camera2;

    //The time over which the transition occurs
    [SerializeField] float transitionTime;

    //How far through the transition we are
    float timeLeft;

    [SerializeField] bool test;


    void Start()
    {
        // Matching the screen size keeps the overlay at full resolution.
        renderTexture.width = Screen.width;
        renderTexture.height = Screen.height;
    }

    void Update()
    {
        //Simple test code
        if (test)
        {
            DoCrossfade(new Vector2(30f, 0));
            test = false;
        }

        //Update the transition
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // With transitionTime 1 and 0.25 s left, the quad's alpha is 0.75.
            screenQuad.color = new Color(1f, 1f, 1f, Mathf.Clamp01(1 - (timeLeft / transitionTime)));
            if (timeLeft <= 0)
            {
                transform.position = camera2.transform.position;
                screenQuad.color = new Color(1f, 1f, 1f, 0f);
            }
        }
    }

    //Set things up for the crossfade transition, called by other scripts
    public void DoCrossfade(Vector2 pos)
    {
       
        // z = -10 keeps the 2D scene in front of the camera.
        camera2.transform.position = new Vector3(pos.x, pos.y, -10);

        // A call during a crossfade restarts the timer toward the new spot.
        timeLeft = transitionTime;
    }
}
