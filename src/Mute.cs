using UnityEngine;

public class Mute : MonoBehaviour
{
    [SerializeField] AudioListener cameraAudioListener;
    [SerializeField] Sprite on;
    [SerializeField] Sprite off;

    //Reference to the sprite renderer
    SpriteRenderer sr;

    //Reference to the audio source
    AudioSource audio;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        // Only the first AudioSource found is muted; others keep playing.
        audio = FindObjectOfType<AudioSource>();
    }

    private void OnMouseOver()
    {
      
        if (Input.GetMouseButtonDown(0))
        {
            audio.mute = !audio.mute;
            // The icon follows the new mute state: 'on' while sound plays.
            if (audio.mute == false)
            {
                sr.sprite = on;
            }
            else
            {
                sr.sprite = off;
            }
        }
    }
}
