using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;
using UnityEngine.UI;

/// <summary>
/// Maps keyboard buttons to dialogue option buttons and serves the Yarn commands for arrows, views
/// and characters.
/// </summary>
public class DialogueControl : MonoBehaviour
{
    //Format settings for each dialogue box
    public List<DialogueFormat> Formats;

    //References to each object
    DialogueRunner yarnRunner; //The yarn runner
    Text dialogueText; //The text component
   

    //Arrow objects to switch between rights of the room
    public GameObject mainToRightArrow;
    public GameObject rightToMainArrow;

    //Character objects
    public GameObject Boltzmann;
    public GameObject Spider;
    public GameObject TwoHead;
    public Button Option1Button;
    public Button Option2Button;
    public Button Option3Button;
    public Button Option4Button;
    public Button Option5Button;
    public Button ContinueButton;

    //Reference to the move_camera.cs script
    Move_camera moveCam;

    void Awake()
    {
        yarnRunner = FindObjectOfType<Yarn.Unity.DialogueRunner>();
        // The text is found under the dialogue UI's container by the child name "Text".
        dialogueText = yarnRunner.dialogueUI.dialogueContainer.transform.Find("Text").GetComponent<Text>();
        moveCam = FindObjectOfType<Move_camera>();
    }

    private void Start()
    {
      
    }


    private void Update()
    {
        //Jump to assorted choices with the keyboard
        if (Input.GetButtonDown("Option1"))
        {
            Option1Button.onClick.Invoke();
        }

        else if (Input.GetButtonDown("Option2"))
        {
            Option2Button.onClick.Invoke();
        }
        else if (Input.GetButtonDown("Option3"))
        {
            Option3Button.onClick.Invoke();
        }
        else if (Input.GetButtonDown("Option4"))
        {
            Option4Button.onClick.Invoke();
        }
        else if (Input.GetButtonDown("Option5"))
        {
            Option5Button.onClick.Invoke();
        }
        else if (Input.GetButtonDown("Continue"))
        {
            ContinueButton.onClick.Invoke();
        }

    }

    //Gets the current speker from the dialogue and sets the format accordingly
    public void SetFormat()
    {
        DialogueUI dialogueUI = yarnRunner.dialogueUI;
        string text = dialogueUI.CurrentLineText;
        string speaker = null;
        
        // A colon at index 0 is not taken as a speaker, so ": hi" keeps its colon and speaker
        // stays null.
        if (text.IndexOf(":") > 0)
        {
            // The split count of 2 keeps later colons in the line, so "Ann: note: 3" gives speaker
            // "Ann" and text "note: 3".
            string[] textSplit = text.Split(new[] { ':' }, 2);
            speaker = textSplit[0];
            text = textSplit[1].Trim();
            // The shown text drops the speaker prefix.
            dialogueUI.CurrentLineText = text;
        }

        Debug.Log("Speaker is: " + speaker);
        foreach (DialogueFormat format in Formats)
        {  
            // The first format with a matching name wins; a null speaker never matches a named
            // format.
            if (format.character == speaker)
            {
                dialogueText.font = format.font;
                // The position is set on the text's parent, so the whole box moves, not just the
                // text.
                RectTransform textRect = dialogueText.transform.parent.GetComponent<RectTransform>();
                Vector2 newPos = textRect.anchoredPosition;
                
                newPos.x = format.xPos;
                newPos.y = format.yPos;
                textRect.anchoredPosition = newPos;
                return;
            }
        }
        Debug.LogWarning("Couldn't find dialogue format for " + speaker);
    }

    //Change which arrows are visible
    [YarnCommand("ShowRightArrow")]
    public void ShowMainToRightArrow(string show)
    {
        Debug.Log("Showing main to right arrow");
        // Only the exact lowercase string "true" shows the arrow; anything else hides it.
        mainToRightArrow.SetActive(show == "true");

    }

    [YarnCommand("ShowLeftArrow")]
    public void ShowRightToMainArrow(string show)
    {
        rightToMainArrow.SetActive(show == "true");

    }

    //Command to change the camera position and reduce props
    [YarnCommand("Look")]
    public void Look(string direction)
    {
      
        // Enlarged items go back to small before the view changes.
        FindObjectOfType<LostProperty>().ShrinkItems();
        Debug.Log("Looking: " + direction);
        // Directions other than "forward" and "right" only shrink the items.
        if (direction == "forward")
        {
            moveCam.DoCrossfade(new Vector2(0, 0));
        }
        else if (direction == "right")
        {
            moveCam.DoCrossfade(new Vector2(30,0));

        }
    }

    //Commands to make characters leave
    [YarnCommand("Leave")]
    public void Depart(string who)
    {
        // Names are matched in lowercase; an unknown name does nothing.
        if (who == "boltzmann")
        {
            Boltzmann.GetComponent<Character>().FadeOut();
        }
        else if (who == "spider")
        {
            Spider.GetComponent<Character>().FadeOut();
        }
        else if (who == "twoheads")
        {
            TwoHead.GetComponent<Character>().FadeOut();
        }
    }

    //Commands to make characters appear
    [YarnCommand("NextCharacter")]
    public void NextCharacter(string who)
    {
        if (who == "boltzmann")
        {
            // Activating the object starts its Character slide-in and then its dialogue.
            Boltzmann.SetActive(true);
        }
        else if (who == "spider")
        {
            Spider.SetActive(true);

        }
        else if (who == "twoheads")
        {
            TwoHead.SetActive(true);

        }
    }
}
