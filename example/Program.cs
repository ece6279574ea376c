// The host's part of the game: builds the room that Unity's scene would hold, sets and wires what
// the inspector would, then reads the player's typed commands and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Yarn.Unity;

public static class Program
{
    /// <summary>
    /// Key under which Build is registered in Engine.Scenes and the name given to LoadScene; if the
    /// two differ, Engine.Load finds no builder and the dictionary throws KeyNotFoundException.
    /// </summary>
    public const string SceneName = "Room";
    /// <summary>
    /// Length of every frame in seconds; wait turns its seconds into a whole number of frames of
    /// this length.
    /// </summary>
    public const float Step = 0.02f;
    /// <summary>
    /// Kept after Open reads it so that every Build, a reload included, adds the same nodes to its
    /// new runner.
    /// </summary>
    static string yarn;

    static void Main(string[] args)
    {
        Open(args.Length > 0 ? args[0] : "example/scene.yarn");
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    // Reads the dialogue and loads the room; R loads it again through the same builder.
    public static void Open(string yarnPath)
    {
        // The text and the builder must be in place before LoadScene, because a call outside a
        // frame loads at once: the scene is cleared and Build runs, reading yarn.
        yarn = File.ReadAllText(yarnPath);
        Engine.Scenes[SceneName] = Build;
        SceneManager.LoadScene(SceneName);
    }

    /// <summary>
    /// Each GameObject adds itself to Engine.Scene when it is constructed, so creating and wiring
    /// objects is all Build does; Engine.Load has emptied the scene just before.
    /// </summary>
    public static void Build()
    {
        GameObject camera = Make("Main Camera", 0, 0, -10);
        camera.AddComponent<Camera>();
        var listener = camera.AddComponent<AudioListener>();
        var quad = Make("ScreenQuad").AddComponent<RawImage>();
        quad.color = new Color(1, 1, 1, 0);
        Set(camera.AddComponent<Move_camera>(), ("renderTexture", new RenderTexture()), ("screenQuad", quad),
            ("camera2", Make("Camera2").AddComponent<Camera>()), ("transitionTime", 1f));
        Make("Music").AddComponent<AudioSource>();

        GameObject dialogue = Make("Dialogue");
        var runner = dialogue.AddComponent<DialogueRunner>();
        runner.AddNodes(yarn);
        var ui = runner.dialogueUI = dialogue.AddComponent<DialogueUI>();
        ui.dialogueContainer = Make("DialogueBox");
        ui.dialogueContainer.AddComponent<RectTransform>();
        GameObject text = Make("Text");
        text.AddComponent<Text>();
        // The line's Text must be a child named Text of the dialogue box, since DialogueUI.RunLine
        // looks it up with transform.Find("Text").
        text.transform.parent = ui.dialogueContainer.transform;
        var control = dialogue.AddComponent<DialogueControl>();
        // RunLine raises onLineStart after storing the line and before writing it, so SetFormat
        // can rewrite CurrentLineText before it is shown.
        ui.onLineStart.AddListener(control.SetFormat);
        control.Formats = new List<DialogueFormat>
        {
            new DialogueFormat { character = "Boltzmann", xPos = -300, yPos = -200, font = new Font { name = "Serif" } },
            new DialogueFormat { character = "Spider", xPos = 300, yPos = -200, font = new Font { name = "Thin" } },
            new DialogueFormat { character = "TwoHeads", xPos = 0, yPos = -250, font = new Font { name = "Bold" } },
        };
        control.mainToRightArrow = Arrow("MainToRightArrow", camera, 30);
        control.rightToMainArrow = Arrow("RightToMainArrow", camera, 0);
        control.Boltzmann = Character("Boltzmann", true);
        control.Spider = Character("Spider", false);
        control.TwoHead = Character("TwoHeads", false);
        for (int i = 1; i <= 5; i++)
        {
            // A for loop's variable is shared by every closure made in it, so without this copy
            // every option button would call SelectOption(6).
            int number = i;
            Set(control, ("Option" + i + "Button", Button("Option" + i, () => ui.SelectOption(number))));
        }
        control.ContinueButton = Button("Continue", ui.MarkLineComplete);
        dialogue.AddComponent<FadeOut>();
        dialogue.AddComponent<LostProperty>();
        dialogue.AddComponent<DebugStuff>();

        Item("Key", 4);
        Item("Book", 34);
        GameObject lamp = Make("Lamp", 28, 2);
        lamp.AddComponent<SpriteRenderer>().enabled = false;
        lamp.AddComponent<ShowHide>();
        GameObject icon = Make("MuteIcon", 8, 4);
        var on = new Sprite { name = "SoundOn" };
        icon.AddComponent<SpriteRenderer>().sprite = on;
        Set(icon.AddComponent<Mute>(), ("cameraAudioListener", listener), ("on", on), ("off", new Sprite { name = "SoundOff" }));
    }

    static GameObject Make(string name, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    // What the inspector sets in a script's serialized fields.
    static T Set<T>(T target, params (string field, object value)[] fields)
    {
        // The field is looked up on the static type T among public and non-public instance fields;
        // an unknown name makes GetField return null and SetValue throw, and a value of the wrong
        // type makes SetValue throw ArgumentException.
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }

    /// <summary>
    /// Characters start transparent at x -12 with fadeInTime 2, and their nodes are their name and
    /// their name plus After; only Boltzmann starts active.
    /// </summary>
    static GameObject Character(string name, bool active)
    {
        GameObject g = Make(name, -12, 0);
        g.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        var character = Set(g.AddComponent<Character>(), ("fadeInTime", 2f));
        character.Yarn = name;
        character.YarnAfter = name + "After";
        g.SetActive(active);
        return g;
    }

    static GameObject Arrow(string name, GameObject camera, float target)
    {
        GameObject g = Make(name);
        g.AddComponent<SpriteRenderer>();
        // The destination is (target, 0), so 30 for MainToRightArrow and 0 for RightToMainArrow;
        // both arrows start hidden.
        Set(g.AddComponent<SwitchViewButton>(), ("mainCamera", camera.GetComponent<Camera>()), ("targetPosition", new Vector2(target, 0)));
        g.SetActive(false);
        return g;
    }

    static Button Button(string name, Action onClick)
    {
        var button = Make(name + "Button").AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void Item(string name, float x)
    {
        // The big version sits 4 units left of the small one at y 0, hidden and transparent: for
        // Key, the small one is at (4, -3) and the big one at (0, 0).
        GameObject big = Make(name + "Big", x - 4, 0);
        big.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        big.SetActive(false);
        GameObject small = Make(name, x, -3);
        small.AddComponent<SpriteRenderer>();
        Set(small.AddComponent<ItemScript>(), ("bigVersion", big), ("transitionTime", 0.5f)).Yarn = name;
    }

    /// <summary>
    /// Unlike GameObject.Find, this also returns inactive objects: the first in scene order with
    /// that name, or null.
    /// </summary>
    public static GameObject Find(string name) => Engine.Scene.Find(g => g.name == name);

    /// <summary>One command of the player's: wait SECONDS, key NAME, hover [NAME], click NAME or show NAME.</summary>
    public static void Run(string command)
    {
        // The verb is the first space-separated word and the name the trimmed rest: "click
        // MuteIcon" gives click and MuteIcon, and an empty line gives two empty strings and does
        // nothing.
        string verb = command.Trim().Split(' ')[0], name = command.Trim().Substring(verb.Length).Trim();
        GameObject target = Find(name);
        // The count is rounded: wait 2.5 runs 125 frames of 0.02 s, and a time that is no multiple
        // of Step runs the nearest whole number of frames.
        if (verb == "wait" && float.TryParse(name, out float seconds))
            for (int frames = (int)Math.Round(seconds / Step); frames > 0; frames--) Engine.Frame(Step);
        else if (verb == "key" && name != "")
        {
            // Engine.Frame clears Pressed at its end, so a key is down for this one frame only.
            Engine.Pressed.Add(name);
            Engine.Frame(Step);
        }
        else if (verb == "hover" && (target != null || name == "") || verb == "click" && target != null)
        {
            // A hover with no name sets Mouse to null, so the object hovered before gets
            // OnMouseExit; a click hovers and presses Mouse0 in the same frame.
            Engine.Mouse = target;
            if (verb == "click") Engine.Pressed.Add("Mouse0");
            Engine.Frame(Step);
        }
        else if (verb == "show" && target != null)
            Console.WriteLine($"{name}: {(target.activeSelf ? "active" : "inactive")}; " + string.Join("; ",
                target.components.Where(c => $"{c.GetType().Namespace}".StartsWith("UnityEngine")).SelectMany(c => c.GetType().GetFields()
                    .Where(f => f.DeclaringType != typeof(Component)).Select(f => $"{c.GetType().Name}.{f.Name} = {f.GetValue(c)}"))));
        else if (verb != "") Console.WriteLine("Unknown command or object: " + command);
    }
}
