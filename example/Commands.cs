/*
 * Drives the game from typed commands: Run splits a line into words, Execute acts on the scene
 * through Engine and Input and advances it a few steps, and Run then returns the log lines added
 * since the previous call, the reply and Screen's text picture of the UI. Click, the toggle case
 * and Cover decide whether a control may be pressed. Screen and All share one visibility rule,
 * active and not slid off its canvas, over a depth-first walk from the scene roots. The only state
 * kept between calls is how much of the log has been returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using fenladex.gui;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Runs one typed command, then reports the new log lines and what the screen shows.</summary>
    public class Commands
    {
        /// <summary>
        /// Count of Engine.Log lines already returned; it only grows, so each log line appears in
        /// exactly one Run's output.
        /// </summary>
        int logSeen;

        /// <summary>
        /// Set by the quit command or by Run's own quit, so Run calls Engine.Quit at most once for
        /// a quit request.
        /// </summary>
        public bool Done { get; private set; }

        public string Run(string line)
        {
            string reply;
            try
            {
                // Extra spaces are dropped, so "  click   Play 2 " gives click, Play, 2; a blank
                // line gives an empty array, which Execute treats as show.
                reply = Execute(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // A missing argument raises IndexOutOfRangeException, a bad number FormatException
                // and an unknown key or phase name ArgumentException; other exceptions leave Run.
                reply = "bad command: " + line;
            }
            // Checked after the command's steps, so a quit requested during them is carried out in
            // the same call.
            if (Application.QuitRequested && !Done)
            {
                Engine.Quit();
                Done = true;
            }
            var sb = new StringBuilder();
            for (; logSeen < Engine.Log.Count; logSeen++)
                sb.AppendLine(Engine.Log[logSeen]);
            if (reply != null)
                sb.AppendLine(reply);
            return sb.Append(Screen()).ToString();
        }

        string Execute(string[] a)
        {
            string reply = null;
            // Only the command word is lower-cased; names keep their case, so "CLICK Play" works
            // but "click play" finds no button named Play.
            switch (a.Length == 0 ? "" : a[0].ToLowerInvariant())
            {
                case "click":
                    int index;
                    var rest = a.Skip(1).ToList();
                    // A trailing number is a 1-based index only if a name word remains: "click
                    // Level 2" presses the second Level button, while "click 2" looks for a button
                    // named 2.
                    if (rest.Count > 1 && int.TryParse(rest[rest.Count - 1], out index))
                        rest.RemoveAt(rest.Count - 1);
                    else
                        index = 1;
                    reply = Click(string.Join(" ", rest), index);
                    Steps(2);
                    break;
                case "toggle":
                    var toggle = All<Toggle>().FirstOrDefault(x => x.gameObject.name == a[1]);
                    var toggleCover = toggle == null ? null : Cover(toggle);
                    if (toggle == null)
                        reply = "no toggle " + a[1];
                    else if (toggleCover != null)
                        reply = a[1] + " is covered by " + toggleCover.name;
                    else
                        toggle.isOn = !toggle.isOn;
                    Steps(2);
                    break;
                case "key":
                    // Every name in, say, "leftshift+a" is parsed before any key is set, so one
                    // bad name leaves no key held.
                    var keys = a[1].Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToList();
                    foreach (var k in keys)
                        Input.SetKey(k, true);
                    // The keys stay down for one step and up for the next.
                    Engine.Step();
                    foreach (var k in keys)
                        Input.SetKey(k, false);
                    Engine.Step();
                    break;
                case "axis":
                    Input.SetAxis(a[1], F(a[2]));
                    Engine.Step();
                    break;
                case "touch":
                    var touch = new Touch
                    {
                        position = new Vector2(F(a[1]), F(a[2])),
                        phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), a[3], true),
                        fingerId = a.Length > 4 ? int.Parse(a[4]) : 0,
                    };
                    // The other fingers stay held until their Ended.
                    var held = Enumerable.Range(0, Input.touchCount).Select(Input.GetTouch).Where(t => t.fingerId != touch.fingerId);
                    // ToArray reads the current touches before SetTouches replaces them; the new
                    // touch replaces any with its finger id and goes last.
                    Input.SetTouches(held.Append(touch).ToArray());
                    Engine.Step();
                    break;
                case "wait":
                    Engine.Run(F(a[1]));
                    break;
                case "place":
                case "hit":
                    // Found by name among all scene objects, hidden ones included; "hit Pallet 5"
                    // sends OnCollisionEnter with relative velocity (0, 0, 5).
                    var go = Engine.SceneObjects.FirstOrDefault(x => x.name == a[1]);
                    if (go == null)
                        reply = "no object " + a[1];
                    else if (a[0].ToLowerInvariant() == "hit")
                        Engine.SendMessageTo(go, "OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 0, F(a[2])) });
                    else
                    {
                        // "place Forklift 0 0 10" only moves the object; rotation needs all three
                        // angles, so six or seven words leave it unchanged.
                        go.transform.position = new Vector3(F(a[2]), F(a[3]), F(a[4]));
                        if (a.Length > 7)
                            go.transform.eulerAngles = new Vector3(F(a[5]), F(a[6]), F(a[7]));
                    }
                    Engine.Step();
                    break;
                case "show":
                case "":
                    break;
                case "quit":
                    Engine.Quit();
                    Done = true;
                    break;
                default:
                    reply = "unknown command: " + a[0];
                    break;
            }
            return reply;
        }

        /// <summary>Every active Text and TextMesh, every active Button, in hierarchy order.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            // Walk is pre-order, so a button comes before its own label child: "[Button] PlayBtn"
            // then "[Text] Play".
            foreach (var go in Roots().SelectMany(r => Walk(r.transform)))
            {
                // Both tests also look at parents, so skipping an object here still leaves its
                // children to fail or pass on their own.
                if (!go.activeInHierarchy || OffCanvas(go))
                    continue;
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                    sb.AppendLine("[Text] " + text.text);
                var mesh = go.GetComponent<TextMesh>();
                if (mesh != null && !string.IsNullOrEmpty(mesh.text))
                    sb.AppendLine("[Text] " + mesh.text);
                var button = go.GetComponent<Button>();
                if (button != null && button.enabled)
                    sb.AppendLine("[Button] " + go.name);
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null)
                    sb.AppendLine("[Toggle] " + go.name + (toggle.isOn ? " on" : " off"));
            }
            return sb.ToString();
        }

        /// <summary>Clicks the index-th active Button named NAME (or labelled NAME) that no blocking panel covers.</summary>
        string Click(string name, int index)
        {
            var matches = All<Button>().Where(b => b.gameObject.name == name).ToList();
            // Label matching runs only when no object name matches, using the first Text on the
            // button or under it.
            if (matches.Count == 0)
                matches = All<Button>().Where(b => b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text == name).ToList();
            // "click Play 0" passes this test and indexes -1; the resulting
            // ArgumentOutOfRangeException is an ArgumentException, so Run reports a bad command.
            if (matches.Count < index)
                return "no button " + name;
            var button = matches[index - 1];
            if (!button.interactable)
                return name + " is not interactable";
            var cover = Cover(button);
            if (cover != null)
                return name + " is covered by " + cover.name;
            button.onClick.Invoke();
            return null;
        }

        /// <summary>A full-screen raycast-blocking panel drawn after the button or toggle under the same root.</summary>
        static GameObject Cover(Selectable control)
        {
            var root = control.transform;
            while (root.parent != null)
                root = root.parent;
            var all = Walk(root).ToList();
            // Only objects after the control in depth-first order under its root are checked, as
            // later UI objects draw over earlier ones; a cover needs an enabled raycast-target
            // Image stretched from (0,0) to (1,1).
            for (int i = all.IndexOf(control.gameObject) + 1; i < all.Count; i++)
            {
                var go = all[i];
                var image = go.GetComponent<Image>();
                var rect = go.transform as RectTransform;
                if (go.activeInHierarchy && image != null && image.enabled && image.raycastTarget && rect != null
                    && rect.anchorMin == Vector2.zero && rect.anchorMax == Vector2.one)
                    return go;
            }
            return null;
        }

        static IEnumerable<T> All<T>() where T : Behaviour
        {
            return Roots().SelectMany(r => Walk(r.transform)).Where(go => go.activeInHierarchy && !OffCanvas(go))
                .Select(go => go.GetComponent<T>()).Where(c => c != null);
        }

        /// <summary>Slid by a SlideInOut (its own or a parent's) wholly off its canvas, where the engine's screen would not show it.</summary>
        static bool OffCanvas(GameObject go)
        {
            var canvas = go.GetComponentInParent<Canvas>();
            if (canvas == null)
                return false;
            float width = ((RectTransform)canvas.transform).rect.width;
            // The canvas itself is excluded, and an object holding the Canvas returns false at
            // once.
            for (var t = go.transform; t != canvas.transform; t = t.parent)
            {
                var rect = t as RectTransform;
                // Off when the centres' horizontal gap reaches half of both widths added: canvas
                // 1920, panel 200 gives |dx| >= 1060, putting the panel's near edge at the canvas
                // edge.
                if (rect != null && t.GetComponent<SlideInOut>() != null
                    && Mathf.Abs(t.position.x - canvas.transform.position.x) >= (width + rect.rect.width) / 2)
                    return true;
            }
            return false;
        }

        static IEnumerable<GameObject> Roots()
        {
            return Engine.SceneObjects.Where(go => go.transform.parent == null).ToList();
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            for (int i = 0; i < t.childCount; i++)
                foreach (var go in Walk(t.GetChild(i)))
                    yield return go;
        }

        static void Steps(int n)
        {
            for (int i = 0; i < n; i++)
                Engine.Step();
        }

        static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
