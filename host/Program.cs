/*
 * Drives the game without a player from text commands. Main registers the scenes, loads scene 0
 * and advances frames at a fixed 60 per second. A background thread feeds stdin lines into a
 * queue, and the frame loop takes at most one line per frame. Command splits each line and hands
 * it to helpers that find active objects by hierarchy path, then act on their UI components, send
 * pointer events, set touches, call component methods by reflection, or print the visible UI
 * through Screen and Describe. The "wait" command returns a delay that holds back the next command
 * while frames keep running.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start: plays the engine player's part. Registers the scenes, loads scene 0 and runs the
    /// frame loop in real time, taking text commands from stdin between frames.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Frame length in seconds; the schedule moves forward by this each pass, so 60 frames take
        /// one second of wall time.
        /// </summary>
        const float FRAME = 1f / 60f;

        public static void Main()
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
            // Console.ReadLine blocks, so stdin is read on its own thread and the frame loop keeps
            // running while no input arrives; CompleteAdding at end of input marks that no more
            // lines will come.
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(delegate ()
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            });
            // A background thread does not keep the process alive, so the program can end while
            // the reader is still blocked in ReadLine.
            reader.IsBackground = true;
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            // next is the scheduled time of the coming frame and resume the earliest time the next
            // command may run, both in seconds on clock.
            double next = 0, resume = 0;
            while (!EngineHost.QuitRequested)
            {
                string line;
                // A command is taken only once resume has passed: after "wait 2", resume is now
                // plus 2, so about 120 frames run before the next line. Once input has ended and
                // the queue is empty, the loop stops only after any pending wait has run out, so a
                // trailing wait still gets its time.
                if (clock.Elapsed.TotalSeconds >= resume && lines.TryTake(out line))
                {
                    if (line.Trim() == "quit")
                        break;
                    resume = clock.Elapsed.TotalSeconds + Command(line.Trim());
                }
                else if (lines.IsCompleted && clock.Elapsed.TotalSeconds >= resume)
                    break;
                EngineHost.Frame();
                // next grows by a fixed step instead of being taken from the clock, so a frame
                // that overruns makes wait negative and the following frames run without sleeping
                // until the schedule is caught up.
                next += FRAME;
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            // Reached on each way out of the loop: a quit request from the game, the "quit"
            // command, or the end of input.
            EngineHost.Quit();
        }

        /// <summary>
        /// Runs one command; answers how many seconds the next command waits.
        /// </summary>
        static double Command(string line)
        {
            // Only the command word is split off, so rest keeps its inner spaces; a blank line
            // gives an empty first word and does nothing.
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                // A missing argument, such as "pinch PATH" with no amount, throws inside this try
                // and is reported like any other failure instead of ending the loop.
                switch (words[0])
                {
                    case "":
                        break;
                    case "screen":
                        Console.Write(Screen());
                        break;
                    case "click":
                        Click(rest);
                        break;
                    case "type":
                        // Only the path is split off, so the typed text may hold spaces: "type
                        // Form/Name two words" sets "two words".
                        string[] pathText = rest.Split(new[] { ' ' }, 2);
                        Type(pathText[0], pathText.Length > 1 ? pathText[1] : "");
                        break;
                    case "call":
                        Call(rest);
                        break;
                    case "down":
                    case "up":
                    case "drop":
                    case "enddrag":
                        // These four pass the command word itself to EngineHost.Pointer as the
                        // event name.
                        EngineHost.Pointer(Find(rest), words[0]);
                        break;
                    case "drag":
                        string[] fromOver = rest.Split(' ');
                        Drag(fromOver[0], fromOver.Length > 1 ? fromOver[1] : null);
                        break;
                    case "pinch":
                        string[] pathAmount = rest.Split(' ');
                        // The invariant culture makes "0.5" parse the same under any system
                        // locale.
                        Pinch(pathAmount[0], float.Parse(pathAmount[1], System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case "slide":
                        string[] pathValue = rest.Split(' ');
                        Slide(pathValue[0], float.Parse(pathValue[1], System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case "fbuser":
                        string[] user = rest.Split(' ');
                        // fbuser replaces the local user, while fbfriend adds to the friends list,
                        // so friends build up over several commands.
                        Facebook.Unity.FB.LocalUser = new Facebook.Unity.FacebookStandInUser { Id = user[0], FirstName = user[1], LastName = user[2] };
                        break;
                    case "fbfriend":
                        string[] friend = rest.Split(' ');
                        Facebook.Unity.FB.Friends.Add(new Facebook.Unity.FacebookStandInUser { Id = friend[0], FirstName = friend[1], LastName = friend[2] });
                        break;
                    case "wait":
                        // The only case that returns a delay; Main adds it to the current time to
                        // set when the next command may run.
                        return double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
                    default:
                        Console.WriteLine("Commands: screen, click PATH, type PATH TEXT, slide PATH VALUE, call Type.Method [arg], down|up|drop|enddrag PATH, drag FROM [OVER], pinch PATH AMOUNT, fbuser ID FIRST LAST, fbfriend ID FIRST LAST, wait SECONDS, quit");
                        break;
                }
            }
            catch (Exception e)
            {
                // A failure prints one line starting with "!". Exceptions thrown by a method run
                // through Call arrive wrapped in TargetInvocationException, so the inner
                // exception's message is shown instead.
                Console.WriteLine("! " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            return 0;
        }

        /// <summary>
        /// The active UI, one line each: path, then the Text's content, the button (and whether it
        /// takes clicks) or the input field.
        /// </summary>
        public static string Screen()
        {
            StringBuilder text = new StringBuilder();
            // Each root is walked depth first, so a parent's line comes before its children's, and
            // each path is the names from the root joined by '/'.
            foreach (GameObject root in EngineHost.Roots)
                Describe(root.transform, root.name, text);
            return text.ToString();
        }

        static void Describe(Transform t, string path, StringBuilder text)
        {
            // An inactive object hides its whole subtree, so nothing under it is listed.
            if (!t.gameObject.activeInHierarchy)
                return;
            Text label = t.GetComponent<Text>();
            Button button = t.GetComponent<Button>();
            InputField input = t.GetComponent<InputField>();
            Toggle toggle = t.GetComponent<Toggle>();
            Slider slider = t.GetComponent<Slider>();
            // Each object yields at most one line, chosen in this order: toggle, slider, input
            // field, button, then enabled Text. An object with none of these gets no line, but its
            // children are still visited; a line reads like "Menu/Play [button]".
            if (toggle != null)
                text.AppendLine(path + (toggle.isOn ? " [toggle on" : " [toggle off") + (toggle.interactable ? "]" : ", not interactable]"));
            else if (slider != null)
                text.AppendLine(path + " <slider " + slider.value + ">");
            else if (input != null)
                text.AppendLine(path + " <input \"" + input.text + "\">");
            else if (button != null)
                text.AppendLine(path + (button.interactable ? " [button]" : " [button, not interactable]"));
            else if (label != null && label.enabled)
                text.AppendLine(path + " \"" + label.text.Replace("\n", "\\n") + "\"");
            foreach (Transform child in t)
            {
                // The input field's own text child is skipped because the field's line already
                // shows its content.
                if (input == null || child.gameObject != input.textComponent.gameObject)
                    Describe(child, path + "/" + child.name, text);
            }
        }

        static GameObject Find(string path)
        {
            // GameObject.Find returns only active objects and follows a name containing '/' as a
            // path through the hierarchy.
            GameObject go = GameObject.Find(path);
            // Throwing here makes Command print "! no active object at ..." instead of acting on
            // nothing.
            if (go == null)
                throw new ArgumentException("no active object at " + path);
            return go;
        }

        /// <summary>
        /// The Button at PATH raises onClick; a Toggle there is clicked (flips when interactable).
        /// </summary>
        public static void Click(string path)
        {
            GameObject go = Find(path);
            Button button = go.GetComponent<Button>();
            // A Toggle without a Button gets a pointer "click" event rather than a direct flip, so
            // the toggle's own checks decide whether it changes. A Button that is missing or not
            // interactable is refused.
            if (button == null && go.GetComponent<Toggle>() != null)
                EngineHost.Pointer(go, "click");
            else if (button == null || !button.interactable)
                throw new ArgumentException("no button to click at " + path);
            else
                button.onClick.Invoke();
        }

        /// <summary>
        /// FROM's drag handlers; with OVER, the pointer first moves to OVER's screen position.
        /// </summary>
        public static void Drag(string from, string over)
        {
            // The pointer moves before the drag is sent, so the drag handlers see OVER's position;
            // without OVER the pointer stays where it was.
            if (over != null)
                Input.mousePosition = Camera.main.WorldToScreenPoint(Find(over).transform.position);
            EngineHost.Pointer(Find(from), "drag");
        }

        /// <summary>
        /// Two touches around PATH's screen position whose distance changes by AMOUNT pixels
        /// (negative: together) over ten frames.
        /// </summary>
        public static void Pinch(string path, float amount)
        {
            // The fingers start 400 pixels apart around centre, and each moves one step a frame in
            // opposite directions, so ten frames add 20 steps, which is amount. For example,
            // amount 100 gives a step of 5, half.x runs from 205 to 250, and the distance runs
            // from 410 to 500.
            Vector2 centre = Camera.main.WorldToScreenPoint(Find(path).transform.position), step = new Vector2(amount / 20, 0);
            for (int i = 1; i <= 10; i++)
            {
                Vector2 half = new Vector2(200, 0) + step * i;
                Input.SetTouches(new Touch { fingerId = 0, position = centre - half, deltaPosition = -step, phase = TouchPhase.Moved },
                    new Touch { fingerId = 1, position = centre + half, deltaPosition = step, phase = TouchPhase.Moved });
                // The pinch runs its ten frames itself within one command, outside the main loop's
                // pacing.
                EngineHost.Frame();
            }
            // Clearing the touches stops the last pinch position from being read as still held on
            // later frames.
            Input.SetTouches();
        }

        public static void Slide(string path, float value)
        {
            Slider slider = Find(path).GetComponent<Slider>();
            // A slider that is not interactable is refused like a missing one.
            if (slider == null || !slider.interactable)
                throw new ArgumentException("no slider at " + path);
            slider.value = value;
        }

        public static void Type(string path, string text)
        {
            InputField input = Find(path).GetComponent<InputField>();
            if (input == null)
                throw new ArgumentException("no input field at " + path);
            input.text = text;
            // Setting the text and then raising onEndEdit acts like a user who types and finishes
            // editing, so listeners that react only at the end of an edit still run.
            input.onEndEdit.Invoke(text);
        }

        /// <summary>
        /// "Type.Method [arg]": the public method of the active component of that type, as a button
        /// wired in the scene would call it.
        /// </summary>
        public static void Call(string command)
        {
            string[] words = command.Split(new[] { ' ' }, 2);
            // The last dot splits the type from the method, so a namespaced name works: "A.B.C"
            // gives type "A.B" and method "C".
            int dot = words[0].LastIndexOf('.');
            string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
            Component target = null;
            // FindObjectsOfType returns only components on active objects. The first one whose
            // short or full type name matches is used.
            foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                if (c.GetType().Name == typeName || c.GetType().FullName == typeName)
                {
                    target = c;
                    break;
                }
            }
            if (target == null)
                throw new ArgumentException("no active " + typeName);
            List<object> args = new List<object>();
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                ParameterInfo[] ps = m.GetParameters();
                // A method qualifies by name and by argument count: none without an argument, one
                // with it. The first match in GetMethods order is invoked.
                if (m.Name != methodName || ps.Length != (words.Length > 1 ? 1 : 0))
                    continue;
                if (ps.Length == 1)
                {
                    System.Type p = ps[0].ParameterType;
                    // Enums parse by member name, ignoring case; other types go through
                    // Convert.ChangeType, e.g. "1.5" to float. A failed conversion ends the
                    // command, and later overloads are not tried.
                    args.Add(p.IsEnum ? Enum.Parse(p, words[1], true) : Convert.ChangeType(words[1], p, System.Globalization.CultureInfo.InvariantCulture));
                }
                // Static methods are invoked without a target. A void method returns null, so only
                // real results are printed.
                object result = m.Invoke(m.IsStatic ? null : target, args.ToArray());
                if (result != null)
                    Console.WriteLine(result);
                return;
            }
            throw new ArgumentException("no public " + typeName + "." + methodName + " taking " + (words.Length - 1) + " argument(s)");
        }
    }
}
