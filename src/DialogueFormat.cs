using UnityEngine;

//Custom dialogue format for each character
[System.Serializable]
public class DialogueFormat
{
    /// <summary>
    /// Compared exactly to the text before the first colon of a line.
    /// </summary>
    public string character;
    /// <summary>
    /// Used as the anchored position of the dialogue box.
    /// </summary>
    public float xPos;
    public float yPos;
    public Font font;
}
