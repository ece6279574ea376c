/*
 * A character slides in from x = -12 to x = 0 while fading in over fadeInTime, then starts its
 * Yarn node. FadeOut runs the same timer in reverse and, once done, starts YarnAfter. Update
 * drives both phases from timeLeft.
 */
using UnityEngine;
using Yarn.Unity;

public class Character : MonoBehaviour
{
    public string Yarn;
    public string YarnAfter;
    DialogueRunner yarnRunner;

    [SerializeField] float fadeInTime;
       /// <summary>
       /// Counts down from fadeInTime to zero in each phase; at or below zero Update does nothing.
       /// </summary>
       float timeLeft;

    SpriteRenderer sr;

    bool fadeOut;

    void Awake()
    {
        yarnRunner = FindObjectOfType<Yarn.Unity.DialogueRunner>();
    }

    private void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        timeLeft = fadeInTime;
    }

    void StartYarn()
    {
        // Set before StartDialogue, so the node's first line already sees this object's name.
        yarnRunner.variableStorage.SetValue("$character", this.name);
        yarnRunner.StartDialogue(Yarn);
    }
   
    void AfterYarn()
    {
        if (YarnAfter !="")
        { 
        yarnRunner.StartDialogue(YarnAfter);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (timeLeft > 0f)
        {
            if (!fadeOut)
            {
                timeLeft -= Time.deltaTime;
                // Progress is 1 - timeLeft/fadeInTime; with fadeInTime 2 and timeLeft 0.5,
                // progress is 0.75 and x is -3.
                transform.position = new Vector3(Mathf.Lerp(-12f, 0f, 1f - (timeLeft/fadeInTime)), transform.position.y);
                sr.color = new Color(1f, 1f, 1f, Mathf.Clamp01(1f - (timeLeft / fadeInTime)));

                if (timeLeft <= 0f)
                {
                    // Invoke looks the method up by its name string, so renaming StartYarn must
                    // update this string.
                    Invoke("StartYarn", 0.1f);
                }
            }
            else
            {
                timeLeft -= Time.deltaTime;
                transform.position = new Vector3(Mathf.Lerp(0, -12f, 1f - (timeLeft / fadeInTime)), transform.position.y);
                sr.color = new Color(1f, 1f, 1f, Mathf.Clamp01((timeLeft / fadeInTime)));

                if (timeLeft <= 0f)
                {
                    Invoke("AfterYarn", 0.5f);
                }
            }
        }
    }

    public void FadeOut()
    {
        fadeOut = true;
        // Reuses fadeInTime as the fade-out length; Update then takes its fadeOut branch.
        timeLeft = fadeInTime;
    }
}
