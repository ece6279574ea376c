using UnityEngine;
using Yarn.Unity;

public class FadeOut : MonoBehaviour
{
    Move_camera cam;

    void Start()
    {
        cam = FindObjectOfType<Move_camera>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    //Command to fade to the next scene
    [YarnCommand("FadeOut")]
    public void Fade()
    {
        // Moves the view to x = -30, the spot the next part of the scene uses.
        cam.DoCrossfade(new Vector2(-30, 0));
    }
}
