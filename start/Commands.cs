// Typed lines standing in for the screen, the mouse and the keyboard. Each line that acts lets one frame pass.
//   print [path]           the scene, and the active objects (under path) with their texts and control values
//   click <path>           clicks the button or toggle at the object path (or, with the mouse, an item slot)
//   rclick <path>          right-clicks the item slot at the object path
//   type <path> [text]     types the text into the input field (empty: clears it)
//   choose <path> <entry>  picks a dropdown entry by number (from 0) or by its text
//   slide <path> <value>   moves a slider
//   key <KeyCode>          presses and releases a key (mouse0..mouse6: the mouse buttons)
//   hold <KeyCode> / release <KeyCode>
//   mouse <x> <y>          moves the mouse to the screen point
//   wait <n>               lets n frames pass
//   quit                   quits the game
// A path names objects from a scene root down, as GameObject.Find does: "Canvas/StartUi/SinglePlayer";
// "Name[2]" is the third of the siblings with that name. A path with spaces is quoted, except after print and click.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    public class Commands
    {
        private readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>Runs one typed line; a mistake in it is reported, not thrown.</summary>
        public void Run(string line)
        {
            string[] words = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            string arg = words.Length > 1 ? words[1].Trim() : null;
            string rest = "";
            if (arg != null && words[0] != "print" && words[0] != "click" && words[0] != "rclick")
            {
                // The first argument ends at a space, or at the closing quote of a quoted path.
                int end = arg.StartsWith("\"") ? arg.IndexOf('"', 1) : arg.IndexOf(' ');
                rest = end < 0 || end + 1 >= arg.Length ? "" : arg.Substring(end + 1).Trim();
                arg = end < 0 ? arg : arg.Substring(0, end + (arg.StartsWith("\"") ? 1 : 0));
            }
            arg = arg?.Trim('"');
            try
            {
                switch (words[0])
                {
                    case "help":
                        output.WriteLine("print [path] | click <path> | rclick <path> | type <path> [text] | choose <path> <entry> | slide <path> <value> | key <KeyCode> | hold <KeyCode> | release <KeyCode> | mouse <x> <y> | wait <n> | quit");
                        return;
                    case "print":
                        output.Write(Print(arg));
                        return;
                    case "click":
                        Click(Find(arg));
                        break;
                    case "rclick":
                        UiPointer.Point(Find(arg));
                        SetKey(-2, true);
                        Frames(1);
                        SetKey(-2, false);
                        break;
                    case "type":
                        Type(Find(arg), rest);
                        break;
                    case "choose":
                        Choose(Find(arg), rest);
                        break;
                    case "slide":
                        Control<Slider>(Find(arg)).value = float.Parse(rest, CultureInfo.InvariantCulture);
                        break;
                    case "key":
                        SetKey(Key(arg), true);
                        Frames(1);
                        SetKey(Key(arg), false);
                        break;
                    case "hold":
                        SetKey(Key(arg), true);
                        break;
                    case "release":
                        SetKey(Key(arg), false);
                        break;
                    case "mouse":
                        UiPointer.Leave();
                        Input.SetMousePosition(new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(rest, CultureInfo.InvariantCulture), 0f));
                        break;
                    case "wait":
                        Frames(int.Parse(arg) - 1);
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        output.WriteLine("unknown command: " + words[0] + " (try 'help')");
                        return;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException || e is NullReferenceException)
            {
                output.WriteLine(words[0] + ": " + e.Message);
                return;
            }
            Frames(1);
        }

        private static void Frames(int n)
        {
            for (int i = 0; i < n && !Application.QuitRequested; i++)
            {
                EngineLoop.RunFrame(Program.FrameTime);
            }
        }

        // ---- finding objects ----

        /// <summary>The object at the path among the active scene objects, or an ArgumentException.</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("an object path is needed");
            }
            IEnumerable<Transform> level = Roots();
            Transform found = null;
            foreach (string part in path.TrimEnd('/').Split('/'))
            {
                string name = part;
                int index = 0;
                int open = part.LastIndexOf('[');
                if (open > 0 && part.EndsWith("]"))
                {
                    name = part.Substring(0, open);
                    index = int.Parse(part.Substring(open + 1, part.Length - open - 2));
                }
                found = level.Where(t => t.gameObject.activeInHierarchy && t.name == name).Skip(index).FirstOrDefault();
                if (found == null)
                {
                    throw new ArgumentException("no active object at " + path);
                }
                level = Children(found);
            }
            return found.gameObject;
        }

        private static IEnumerable<Transform> Roots()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
        }

        private static IEnumerable<Transform> Children(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                yield return t.GetChild(i);
            }
        }

        private static T Control<T>(GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            if (c == null)
            {
                throw new ArgumentException(go.name + " has no " + typeof(T).Name);
            }
            return c;
        }

        // ---- acting ----

        private static PointerEventData Pointer() => new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };

        private void Click(GameObject go)
        {
            var selectable = go.GetComponent<Selectable>();
            if (!(selectable is Button) && !(selectable is Toggle))
            {
                if (UiPointer.Click(go, PointerEventData.InputButton.Left))
                {
                    return;
                }
                throw new ArgumentException(go.name + " is no button or toggle");
            }
            if (!selectable.interactable)
            {
                output.WriteLine(go.name + " is not interactable");
            }
            selectable.OnPointerDown(Pointer());
            selectable.OnPointerUp(Pointer());
            ((IPointerClickHandler)selectable).OnPointerClick(Pointer());
        }

        private static void Type(GameObject go, string text)
        {
            var field = Control<InputField>(go);
            field.Select();
            field.text = text;
            EventSystem.current?.SetSelectedGameObject(null);
            field.DeactivateInputField();
        }

        private static void Choose(GameObject go, string entry)
        {
            var dropdown = Control<Dropdown>(go);
            int index;
            if (!int.TryParse(entry, out index))
            {
                index = dropdown.options.FindIndex(o => o.text == entry);
                if (index < 0)
                {
                    throw new ArgumentException(go.name + " has no entry " + entry);
                }
            }
            dropdown.value = index;
        }

        /// <summary>A key name (KeyCode), or mouse0..mouse6 for a mouse button (as -1 - button).</summary>
        private static int Key(string name)
        {
            if (name != null && name.StartsWith("mouse", StringComparison.OrdinalIgnoreCase) && name.Length == 6 && char.IsDigit(name[5]))
            {
                return -1 - (name[5] - '0');
            }
            return (int)(KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        private static void SetKey(int key, bool down)
        {
            if (key < 0)
            {
                Input.SetMouseButton(-1 - key, down);
            }
            else
            {
                Input.SetKey((KeyCode)key, down);
            }
        }

        // ---- the screen ----

        /// <summary>
        /// One line per active object that shows a text, a control or a picture: its path, the control and its
        /// value, the picture's name (a raw picture's size and shown pixels) and the text ("Name [Button] &lt;sprite&gt; 'label'"); a control's own "Text" label
        /// is shown on the control's line.
        /// </summary>
        public static string Print(string path = null)
        {
            var sb = new StringBuilder();
            if (path != null)
            {
                Describe(Find(path).transform, path.TrimEnd('/'), sb);
            }
            else
            {
                sb.Append("scene ").Append(SceneManager.GetActiveScene().name).Append('\n');
                var names = new Dictionary<string, int>();
                foreach (Transform root in Roots())
                {
                    if (root.gameObject.activeInHierarchy)
                    {
                        Describe(root, Indexed(root.name, names), sb);
                    }
                }
            }
            return sb.ToString();
        }

        private static string Indexed(string name, Dictionary<string, int> seen)
        {
            int n;
            seen.TryGetValue(name, out n);
            seen[name] = n + 1;
            return n == 0 ? name : name + "[" + n + "]";
        }

        private static void Describe(Transform t, string path, StringBuilder sb)
        {
            string line = Line(t.gameObject);
            if (line != null)
            {
                sb.Append(path).Append(line).Append('\n');
            }
            var names = new Dictionary<string, int>();
            foreach (Transform child in Children(t).ToList())
            {
                string childPath = path + "/" + Indexed(child.name, names);
                if (child.gameObject.activeInHierarchy && !IsLabel(child))
                {
                    Describe(child, childPath, sb);
                }
            }
        }

        private static bool IsLabel(Transform t)
        {
            return t.name == "Text" && t.parent.GetComponent<Selectable>() != null;
        }

        private static string Line(GameObject go)
        {
            var sb = new StringBuilder();
            var selectable = go.GetComponent<Selectable>();
            switch (selectable)
            {
                case Button b:
                    sb.Append(" [Button").Append(b.interactable ? "" : ", off").Append(']');
                    break;
                case Toggle t:
                    sb.Append(" [Toggle ").Append(t.isOn ? "on" : "off").Append(t.interactable ? "" : ", off").Append(']');
                    break;
                case InputField f:
                    sb.Append(" [Input '").Append(f.text).Append("']");
                    break;
                case Slider s:
                    sb.Append(" [Slider ").Append(s.value.ToString(CultureInfo.InvariantCulture)).Append(']');
                    break;
                case Dropdown d:
                    sb.Append(" [Dropdown ").Append(d.value).Append(": ").Append(string.Join(" | ", d.options.Select(o => o.text))).Append(']');
                    break;
            }
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                sb.Append(" <").Append(image.sprite.name).Append('>');
            }
            // A raw picture (the maps) by its size and how many of its pixels show (a tenth opaque or more).
            var raw = go.GetComponent<RawImage>();
            if (raw != null && raw.texture is Texture2D texture)
            {
                sb.Append(" <").Append(texture.width).Append('x').Append(texture.height).Append(": ")
                    .Append(texture.GetPixels().Count(p => p.a >= 0.1f)).Append(" shown>");
            }
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMeshProUGUI>()?.text;
            if (selectable != null && go.transform.Find("Text") != null)
            {
                text = go.transform.Find("Text").GetComponent<Text>()?.text;
            }
            if (!string.IsNullOrEmpty(text))
            {
                sb.Append(" '").Append(text.Replace("\n", "\\n")).Append('\'');
            }
            return sb.Length > 0 ? sb.ToString() : null;
        }
    }
}
