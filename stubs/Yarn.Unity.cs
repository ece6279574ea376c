// A small working replacement of the Yarn-style dialogue runner that src/ calls: nodes of lines in
// the Yarn form, commands sent to [YarnCommand] methods, options and variables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity
{
    [AttributeUsage(AttributeTargets.Method)]
    public class YarnCommandAttribute : Attribute
    {
        public string Name;
        public YarnCommandAttribute(string name) => Name = name;
    }

    public class VariableStorage
    {
        internal readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public void SetValue(string name, string value) => values[name] = value;
    }

    public class DialogueRunner : MonoBehaviour
    {
        public DialogueUI dialogueUI;
        public VariableStorage variableStorage = new VariableStorage();
        public bool IsDialogueRunning { get; private set; }

        readonly Dictionary<string, List<string>> nodes = new Dictionary<string, List<string>>();
        Queue<string> lines = new Queue<string>();
        List<string[]> options = new List<string[]>();
        bool choosing;

        /// <summary>Adds the nodes of a text in the Yarn form: "title: Name", "---", its lines, "===".</summary>
        public void AddNodes(string yarn)
        {
            string title = null;
            List<string> body = null;
            foreach (string line in yarn.Split('\n').Select(l => l.Trim()))
            {
                if (line.StartsWith("title:")) title = line.Substring(6).Trim();
                else if (line == "---") nodes[title] = body = new List<string>();
                else if (line == "===") body = null;
                else if (line != "") body?.Add(line);
            }
        }

        public void StartDialogue(string node)
        {
            lines = new Queue<string>(nodes[node]);
            IsDialogueRunning = true;
            choosing = false;
            options = new List<string[]>();
            Continue();
        }

        // Runs commands and gathers options up to the next line, which waits to be marked complete.
        void Continue()
        {
            while (lines.Count > 0)
            {
                string line = lines.Dequeue();
                if (line.StartsWith("<<")) Dispatch(line.Substring(2, line.Length - 4).Split(' ', StringSplitOptions.RemoveEmptyEntries));
                else if (line.StartsWith("[[")) options.Add(line.Substring(2, line.Length - 4).Split('|'));
                else
                {
                    dialogueUI.RunLine(Regex.Replace(line, @"\{(\$\w+)\}", m => variableStorage.values.GetValueOrDefault(m.Groups[1].Value, "")));
                    return;
                }
            }
            choosing = options.Count > 0;
            IsDialogueRunning = choosing;
            if (choosing) dialogueUI.RunOptions(options.Select(o => o[0]).ToList());
        }

        void Dispatch(string[] words)
        {
            foreach (Component component in GameObject.Find(words[1])?.components ?? new List<Component>())
                foreach (MethodInfo method in component.GetType().GetMethods())
                    if (method.GetCustomAttribute<YarnCommandAttribute>()?.Name == words[0])
                    {
                        method.Invoke(component, words.Skip(2).ToArray<object>());
                        return;
                    }
            Debug.LogWarning("No command " + string.Join(" ", words));
        }

        internal void Complete()
        {
            if (IsDialogueRunning && !choosing) Continue();
        }

        internal void Choose(int number)
        {
            if (choosing && number >= 1 && number <= options.Count) StartDialogue(options[number - 1][1]);
        }
    }

    public class DialogueUI : MonoBehaviour
    {
        // The dialogue box; its child named "Text" shows the line.
        public GameObject dialogueContainer;
        public string CurrentLineText { get; set; }
        // Raised at each line's start, before the line is shown.
        public UnityEvent onLineStart = new UnityEvent();

        internal void RunLine(string line)
        {
            CurrentLineText = line;
            onLineStart.Invoke();
            // The whole line is written at once, while Yarn Spinner's DialogueUI reveals it letter
            // by letter at its textSpeed.
            dialogueContainer.transform.Find("Text").GetComponent<Text>().text = CurrentLineText;
            Console.WriteLine("> " + CurrentLineText);
        }

        internal void RunOptions(List<string> texts)
        {
            // The options are only printed; Yarn Spinner's DialogueUI puts them on its option
            // buttons.
            for (int i = 0; i < texts.Count; i++) Console.WriteLine($"  {i + 1}. {texts[i]}");
        }

        public void MarkLineComplete() => FindObjectOfType<DialogueRunner>().Complete();
        public void SelectOption(int number) => FindObjectOfType<DialogueRunner>().Choose(number);
    }
}
