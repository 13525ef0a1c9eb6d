// The host's typed commands, one a line, as its keyboard, mouse and screen:
// frames N · key K · hold K · release K · mouse X Y · scroll D · call NAME METHOD [ARG] · set NAME VALUE · show [NAME]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns each typed line into Engine input calls or into reflective reads and writes on active
/// scene objects. Every reply, error and listing goes through Output.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Receives every reply, error and listing. The default lambda drops the text, so nothing
    /// appears until a host assigns a writer here.
    /// </summary>
    public static Action<string> Output = s => { };

    public static void Run(string line)
    {
        // The split limit of 4 leaves everything after the third word in w[3], so "call panel
        // SetLabel hello world" gives w[3] = "hello world". Empty entries are dropped, so repeated
        // spaces do not shift the words.
        string[] w = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing, so a command script can carry its own
        // comments.
        if (w.Length == 0 || w[0].StartsWith("#"))
        {
            return;
        }
        try
        {
            switch (w[0])
            {
                case "frames":
                    Engine.Frames(int.Parse(w[1]));
                    break;
                // A tap is a press followed by one Engine.Step. Hold and release call no Step of
                // their own.
                case "key":
                    Engine.Press(Key(w[1]));
                    Engine.Step();
                    break;
                case "hold":
                    Engine.Hold(Key(w[1]));
                    break;
                case "release":
                    Engine.Release(Key(w[1]));
                    break;
                case "mouse":
                    Engine.MoveMouse(Number(w[1]), Number(w[2]));
                    break;
                case "scroll":
                    Engine.Scroll(Number(w[1]));
                    break;
                case "call":
                    // Without a fourth word ARG is null, and Call treats that differently for
                    // string handlers.
                    Call(w[1], w[2], w.Length > 3 ? w[3] : null);
                    break;
                case "set":
                    // The value is rebuilt from w[2] and w[3] with one space, so it may contain
                    // spaces. For "set save_input my level", the name is "save_input" and the
                    // value is "my level". A bare "set NAME" gives "".
                    Set(w[1], w.Length > 3 ? w[2] + " " + w[3] : w.Length > 2 ? w[2] : "");
                    break;
                case "show":
                    // With no name, Show lists every root. Otherwise it lists only the named
                    // object's subtree.
                    Show(w.Length > 1 ? w[1] : null);
                    break;
                default:
                    Output("unknown command: " + w[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // A missing word gives IndexOutOfRangeException, a malformed number or bool gives
            // FormatException, and an unknown key or enum name gives ArgumentException. Only these
            // three are reported as a bad command; any other exception leaves Run.
            Output("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
    }

    static KeyCode Key(string name)
    {
        // Key names match ignoring case, so "space" and "Space" both give KeyCode.Space.
        // Enum.Parse also accepts a numeric string as the value.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static float Number(string s)
    {
        // The invariant culture makes the dot the decimal separator whatever the machine's locale,
        // so "0.5" always reads as one half.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sends METHOD to the object, with ARG parsed to the handler's parameter type, as the UI
    /// control or animation event wired to it would.
    /// </summary>
    public static void Call(string name, string method, string arg)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            Output("no active object " + name);
            return;
        }
        // Components are tried in GetComponents order. The first one for which Engine.Handler
        // returns a method decides the argument type, and later components are not checked.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = Engine.Handler(mb, method);
            if (m == null)
            {
                continue;
            }
            ParameterInfo[] ps = m.GetParameters();
            // A value is built only for a one-parameter handler given an ARG. A zero-parameter
            // handler gets null and ignores any ARG, as does a handler with two or more
            // parameters.
            object value = ps.Length == 1 && arg != null ? Parse(arg, ps[0].ParameterType) : null;
            // A string handler called without ARG receives "" instead of null.
            if (ps.Length == 1 && arg == null && ps[0].ParameterType == typeof(string))
            {
                value = "";
            }
            // SendMessage reaches every component on the object that has a method of this name,
            // not just mb, and each gets the same value.
            go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            return;
        }
        // Reached only when no component on the object has a handler for the method.
        Output("no handler " + method + " on " + name);
    }

    /// <summary>
    /// Sets the Toggle, Slider, Dropdown or InputField at NAME as the user's click, drag, choice or
    /// typing would; no handler is sent (that is call's part).
    /// </summary>
    public static void Set(string name, string value)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            Output("no active object " + name);
            return;
        }
        // All four controls are fetched first. If an object holds several, the first in the order
        // Toggle, Slider, Dropdown, InputField takes the value.
        Toggle toggle = go.GetComponent<Toggle>();
        Slider slider = go.GetComponent<Slider>();
        Dropdown drop = go.GetComponent<Dropdown>();
        InputField field = go.GetComponent<InputField>();
        if (toggle != null)
        {
            // bool.Parse accepts "true" or "false" in any letter case. Anything else throws
            // FormatException, which Run reports.
            toggle.isOn = bool.Parse(value);
        }
        else if (slider != null)
        {
            slider.value = Number(value);
        }
        else if (drop != null)
        {
            // The value is the option index, counted from 0 in the order the options were added.
            drop.value = int.Parse(value);
        }
        else if (field != null)
        {
            // The text is assigned as given, and is "" when set had no value.
            field.text = value;
        }
        else
        {
            Output("no control at " + name);
        }
    }

    /// <summary>
    /// The active object named NAME or at the path NAME; NAME:N is the Nth of several such objects
    /// (from 1, in the order show prints them).
    /// </summary>
    public static GameObject Find(string name)
    {
        // Only a suffix after the last colon that parses as an int selects the Nth match. "door:x"
        // falls through to a plain lookup of the whole string.
        int colon = name.LastIndexOf(':');
        int n;
        if (colon < 0 || !int.TryParse(name.Substring(colon + 1), out n))
        {
            // Without a numeric suffix, the lookup is GameObject.Find, which takes a name or a
            // slash-separated path.
            return GameObject.Find(name);
        }
        // The path parts are matched from the last one upward: t against the last part, its parent
        // against the one before, and so on.
        string[] parts = name.Substring(0, colon).Split('/');
        foreach (GameObject root in Engine.Roots())
        {
            // GetComponentsInChildren without includeInactive skips inactive objects. Counting
            // therefore covers only active ones, in depth-first order.
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                Transform p = t;
                bool match = true;
                // The match fails if the parent chain runs out before the parts do. The chain need
                // not reach a root, so "panel/apply" matches an apply under a panel at any depth.
                for (int i = parts.Length - 1; i >= 0 && match; i--, p = p == null ? null : p.parent)
                {
                    match = p != null && p.name == parts[i];
                }
                // --n counts matches down, so "panel/apply:2" returns the second match. A suffix
                // of 0 or below never reaches 0 after the decrement, so it returns null.
                if (match && --n == 0)
                {
                    return t.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Converts ARG to the handler's parameter type.
    /// </summary>
    static object Parse(string arg, Type type)
    {
        if (type == typeof(string))
        {
            return arg;
        }
        if (type == typeof(bool))
        {
            // bool.Parse accepts "true" or "false" in any letter case. Anything else throws
            // FormatException.
            return bool.Parse(arg);
        }
        if (type.IsEnum)
        {
            // Enum names match ignoring case.
            return Enum.Parse(type, arg, true);
        }
        if (type == typeof(GameObject))
        {
            // For a GameObject or Component parameter, ARG names a scene object resolved through
            // Find. The result is null when no active object matches, or when the object lacks
            // that component.
            return Find(arg);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = Find(arg);
            return go == null ? null : go.GetComponent(type);
        }
        // Numeric and other convertible types go through Convert.ChangeType with the invariant
        // culture, so "2.5" becomes 2.5f for a float handler.
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints the active hierarchy (or one object's part of it): names, texts, control values,
    /// positions, and where not plain: rotation, scale, hidden renderers, Animator parameters, line
    /// points, sounds, particles and texture offsets.
    /// </summary>
    public static void Show(string name)
    {
        // The whole listing is built in one builder and sent in a single Output call.
        StringBuilder sb = new StringBuilder();
        if (name == null)
        {
            foreach (GameObject root in Engine.Roots())
            {
                Describe(root.transform, 0, sb);
            }
        }
        else
        {
            GameObject go = Find(name);
            if (go == null)
            {
                Output("no active object " + name);
                return;
            }
            Describe(go.transform, 0, sb);
        }
        // TrimEnd drops the newline after the last object.
        Output(sb.ToString().TrimEnd());
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        // Returning here also skips the whole subtree, because children are only visited further
        // down.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(t.name);
        // The world position is printed only when it is not the origin, and never for UI objects
        // with a RectTransform.
        if (t.position != Vector3.zero && !(t is RectTransform))
        {
            sb.Append(" at ").Append(t.position);
        }
        Text text = t.GetComponent<Text>();
        if (text != null)
        {
            sb.Append(" text \"").Append(text.text).Append('"');
        }
        InputField field = t.GetComponent<InputField>();
        if (field != null)
        {
            sb.Append(" input \"").Append(field.text).Append('"');
        }
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null)
        {
            sb.Append(toggle.isOn ? " on" : " off");
        }
        Slider slider = t.GetComponent<Slider>();
        if (slider != null)
        {
            sb.Append(" value ").Append(slider.value.ToString(CultureInfo.InvariantCulture));
        }
        Dropdown drop = t.GetComponent<Dropdown>();
        if (drop != null)
        {
            sb.Append(" option ").Append(drop.value);
        }
        // Selectable is the base of Button, Toggle, Slider, Dropdown and InputField, so any of
        // them that is not interactable shows "(locked)".
        Selectable sel = t.GetComponent<Selectable>();
        if (sel != null && !sel.interactable)
        {
            sb.Append(" (locked)");
        }
        Details(t, sb);
        sb.AppendLine();
        // Children are visited in transform order, one level deeper, which indents them two more
        // spaces each.
        foreach (Transform child in t)
        {
            Describe(child, depth + 1, sb);
        }
    }

    // What the object shows where it is not plain: its pose, renderers, animation, line, sounds and particles.
    static void Details(Transform t, StringBuilder sb)
    {
        // Rotation and scale are local and printed only when they differ from identity and one.
        // The rotation is shown as Euler angles.
        if (t.localRotation != Quaternion.identity)
        {
            sb.Append(" rotation ").Append(t.localEulerAngles);
        }
        if (t.localScale != Vector3.one)
        {
            sb.Append(" scale ").Append(t.localScale);
        }
        Renderer rend = t.GetComponent<Renderer>();
        if (rend != null && !rend.enabled)
        {
            sb.Append(" hidden");
        }
        // An object without a renderer or shared material counts as zero offset, so it prints
        // nothing here.
        Vector2 offset = rend != null && rend.sharedMaterial != null ? rend.sharedMaterial.GetTextureOffset("_MainTex") : Vector2.zero;
        if (offset.x != 0 || offset.y != 0)
        {
            sb.Append(" offset ").Append(offset);
        }
        Animator anim = t.GetComponent<Animator>();
        if (anim != null)
        {
            // Each pair from Engine.Parameters prints as name=true or name=false.
            foreach (KeyValuePair<string, bool> p in Engine.Parameters(anim))
            {
                sb.Append(' ').Append(p.Key).Append(p.Value ? "=true" : "=false");
            }
        }
        LineRenderer line = t.GetComponent<LineRenderer>();
        if (line != null)
        {
            sb.Append(" line");
            // Every point of the line is printed in index order.
            for (int i = 0; i < line.positionCount; i++)
            {
                sb.Append(' ').Append(line.GetPosition(i));
            }
        }
        foreach (AudioSource aud in t.GetComponents<AudioSource>())
        {
            // A playing source reports its clip. Otherwise it reports the last entry of oneShots,
            // if any, as "played".
            AudioClip clip = aud.isPlaying ? aud.clip : aud.oneShots.Count > 0 ? aud.oneShots[aud.oneShots.Count - 1] : null;
            if (clip != null)
            {
                sb.Append(aud.isPlaying ? " playing " : " played ").Append(clip.name).Append(" volume ").Append(aud.volume.ToString(CultureInfo.InvariantCulture));
            }
        }
        ParticleSystem parts = t.GetComponent<ParticleSystem>();
        // Particles are mentioned only while playing.
        if (parts != null && parts.isPlaying)
        {
            sb.Append(" particles playing");
        }
    }
}
