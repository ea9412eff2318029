using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: loads the garage, then reads commands, one a line, until the input
/// ends, and after each prints what changed on screen (objects switched on or off, texts).
/// </summary>
public static class Game
{
    public const float FrameTime = 0.02f;
    /// <summary>The time between a player's taps: the example lets it pass after each typed line.</summary>
    public const float TapTime = 0.1f;
    const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
    static readonly Regex Segment = new Regex(@"^(\w+)(?:\[(\d+)\])?$");
    static Dictionary<GameObject, (bool on, string text, bool root)> screen;
    static int screenLoads;

    public static void Main()
    {
        Reset(false);
        Load("Menu");
        Wait(TapTime);
        Watch();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try
            {
                object result = Run(line);
                if (result != null) Console.WriteLine(Show(result));
                if (!line.StartsWith("wait ")) Wait(TapTime);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            Watch();
        }
        PlayerPrefs.Save();
    }

    /// <summary>Clears the engine for a new run; the tests also clear the saved game.</summary>
    public static void Reset(bool clearSavedGame = true)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Engine.SceneBuilder = Scenes.Build;
        if (clearSavedGame) PlayerPrefs.DeleteAll();
    }

    /// <summary>Loads a scene and runs its first frame.</summary>
    public static void Load(string scene)
    {
        Engine.LoadScene(scene);
        Wait(FrameTime);
    }

    /// <summary>Ends the frame of the last click, then runs frames for the given seconds.</summary>
    public static void Wait(float seconds)
    {
        Engine.EndOfFrame();
        int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
        for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command: wait, load, a call, a value to print, or "path = value".</summary>
    public static object Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        object result = null;
        if (words[0] == "wait") Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words[0] == "load") Load(words[1]);
        else if (words.Length == 3 && words[1] == "=") Set(words[0], words[2]);
        else result = Call(words[0], words.Skip(1).ToArray());
        // A click ends its frame: what it destroyed goes, and a scene it asked for loads.
        Engine.EndOfFrame();
        return result;
    }

    static object Call(string path, string[] args)
    {
        object target = Owner(path, out Type type, out string member);
        MethodInfo method = type.GetMethods(Members).FirstOrDefault(m => m.Name == member
            && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length);
        if (method == null) return Get(target, type, member);
        return method.Invoke(target, method.GetParameters().Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray());
    }

    static void Set(string path, string text)
    {
        object target = Owner(path, out Type type, out string member);
        if (Field(type, member) is FieldInfo f) f.SetValue(target, Parse(text, f.FieldType));
        else
        {
            PropertyInfo p = (PropertyInfo)Field(type, member);
            p.SetValue(target, Parse(text, p.PropertyType));
        }
    }

    /// <summary>The object that holds the path's last member, and that member's name.</summary>
    static object Owner(string path, out Type type, out string member)
    {
        member = path.Substring(path.LastIndexOf('.') + 1);
        return Evaluate(path.Substring(0, path.LastIndexOf('.')), out type);
    }

    /// <summary>
    /// A type's object in the loaded scene (or its static side), or else an active object of that
    /// name, then its members in turn.
    /// </summary>
    static object Evaluate(string path, out Type type)
    {
        string[] parts = path.Split('.');
        type = TypeNamed(parts[0]);
        object value = null;
        if (type == null)
        {
            value = GameObject.Find(parts[0]) ?? throw new Exception("no type or object " + parts[0]);
            type = typeof(GameObject);
        }
        else if (typeof(Component).IsAssignableFrom(type))
        {
            value = Object.FindObjectOfType(type) ?? throw new Exception("no " + parts[0] + " in this scene");
        }
        for (int i = 1; i < parts.Length; i++)
        {
            value = Get(value, type, parts[i]) ?? throw new Exception(parts[i] + " is null");
            type = value.GetType();
        }
        return value;
    }

    static Type TypeNamed(string name)
    {
        return new[] { typeof(Menu).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && !t.IsNested);
    }

    // A field or property, with "[i]" picking an item of it, or the object's component of that type.
    static object Get(object target, Type type, string segment)
    {
        Match m = Segment.Match(segment);
        GameObject owner = target as GameObject ?? (target as Component)?.gameObject;
        Type component = TypeNamed(segment);
        if (owner != null && component != null && typeof(Component).IsAssignableFrom(component))
        {
            return typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(component).Invoke(owner, null);
        }
        MemberInfo member = Field(type, m.Groups[1].Value);
        object value = member is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)member).GetValue(target);
        return m.Groups[2].Success ? ((IList)value)[int.Parse(m.Groups[2].Value)] : value;
    }

    static MemberInfo Field(Type type, string name)
    {
        return (MemberInfo)type.GetField(name, Members) ?? type.GetProperty(name, Members) ?? throw new Exception(type.Name + " has no " + name);
    }

    static object Parse(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (type == typeof(Vector3) || type == typeof(Color))
        {
            float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return type == typeof(Vector3) ? (object)new Vector3(v[0], v[1], v[2]) : new Color(v[0], v[1], v[2]);
        }
        if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        return Evaluate(text, out _);
    }

    static string Show(object value)
    {
        if (value is Transform t && t != null) return string.Join(", ", t.Cast<Transform>().Select(c => c.name));
        if (value is Object o) return o == null ? "null" : o.name;
        if (value is IList list && !(value is string)) return string.Join(", ", list.Cast<object>().Select(Show));
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    // Prints the objects switched on or off and the texts changed (a disabled text is hidden) since
    // the last look; after a scene load, only the new scene's shown texts.
    static void Watch()
    {
        var now = new Dictionary<GameObject, (bool on, string text, bool root)>();
        foreach (GameObject go in Engine.SceneObjects)
        {
            Text text = go.GetComponent<Text>();
            now[go] = (go.activeSelf, text == null || !text.enabled ? null : text.text, go.transform.parent == null);
        }
        bool sameScene = screen != null && screenLoads == Engine.SceneLoads;
        foreach (var p in now)
        {
            if (sameScene && screen.TryGetValue(p.Key, out var was))
            {
                if (was.on != p.Value.on) Console.WriteLine(p.Key.name + ": " + (p.Value.on ? "on" : "off"));
                if (was.text != p.Value.text) Console.WriteLine(p.Key.name + ": " + (p.Value.text ?? "hidden"));
                continue;
            }
            if (sameScene && p.Value.root) Console.WriteLine(p.Key.name + ": on");
            if (!string.IsNullOrEmpty(p.Value.text)) Console.WriteLine(p.Key.name + ": " + p.Value.text);
        }
        if (sameScene)
        {
            foreach (var p in screen)
            {
                if (p.Value.root && !now.ContainsKey(p.Key)) Console.WriteLine(p.Key.name + ": off");
            }
        }
        screen = now;
        screenLoads = Engine.SceneLoads;
    }
}
