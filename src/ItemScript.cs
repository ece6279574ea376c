using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn.Unity;

/// <summary>
/// Clicking the small item fades in its big version and starts its Yarn node; ChangeToNormalView
/// fades back.
/// </summary>
public class ItemScript : MonoBehaviour
{

    //Is the item currently displayed as small
    bool smallActive = true;

    //Does the item switch back to the small version after the large version is clicked
    bool switchBack;

    //Link to bigger version of item
    [SerializeField] GameObject bigVersion;
    SpriteRenderer bigVerRenderer;
    SpriteRenderer smallVerRenderer;
    [SerializeField] float transitionTime;
    float timeLeft;

    //Key for the item 
    public string Yarn;
    DialogueRunner yarnRunner;

    // Start is called before the first frame update
    void Start()
    {
        yarnRunner = FindObjectOfType<Yarn.Unity.DialogueRunner>();
        bigVerRenderer = bigVersion.GetComponent<SpriteRenderer>();
        smallVerRenderer = gameObject.GetComponent<SpriteRenderer>();
        timeLeft = 0;
    }

    // Update is called once per frame
    void Update()
    {
        //Handle transition between bigger version and smaller version
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            
            if (switchBack)
            {
                // The big version fades out while the small one fades in over transitionTime.
                bigVerRenderer.color = new Color(1f, 1f, 1f, Mathf.Clamp01(timeLeft / transitionTime));
                smallVerRenderer.color = new Color(1f, 1f, 1f, Mathf.Clamp01(1 - (timeLeft / transitionTime)));
                if (timeLeft <= 0)
                {
                    smallActive = true;
                    // The big object is switched off only once its fade has ended.
                    bigVersion.SetActive(false);
                    switchBack = false;
                }
            }
            else
            {
                 // With no switch back, the fade in simply stops at full opacity and the big
                 // version stays.
                 bigVerRenderer.color = new Color(1f, 1f, 1f, Mathf.Clamp01(1 - (timeLeft / transitionTime)));
                 smallVerRenderer.color = new Color(1f, 1f, 1f, Mathf.Clamp01((timeLeft / transitionTime)));
            }
        }
    }

    private void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            //If we the left mouse button is clicked and we are currently presenting the small version, switch to the large version and say the relevant dialogue
            if (smallActive && !yarnRunner.IsDialogueRunning)
            {
                smallActive = false;
                timeLeft = transitionTime;
                // Activated before the fade so its renderer draws during the transition.
                bigVersion.SetActive(true);
                yarnRunner.StartDialogue(Yarn);
            }

        }
    }

    public void ChangeToNormalView()
    {
        // Calls while already small are ignored, so shrinking every item is harmless.
        if (!smallActive)
        {
            switchBack = true;
            timeLeft = transitionTime;
        }
    }

}
