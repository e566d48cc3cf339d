/*
 * Drives the game from a text console: it registers the scenes, loads "Game", then turns each
 * input line into a command. A command can advance frames, send a message, raise a trigger or
 * collision between two objects, or read or write a member by reflection. Objects are found by
 * name in Engine.Objects. Members are reached through a dotted path of fields and properties.
 * Every value read is printed through Format, and a failing command prints its exception message
 * while the loop goes on until input ends.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads the Game scene, then reads commands from standard input, one a
/// line, and prints what the game logs and each answer.
/// </summary>
public static class Program
{
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static void Main()
    {
        Scenes.Register();
        Engine.Load("Game");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A "#" starts a comment only at line start or after whitespace, so "send Wolf#2 Eat #
            // note" keeps "Wolf#2"; words split on single spaces, empty entries dropped.
            string[] w = Regex.Replace(line, @"(^|\s)#.*", "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            try
            {
                Run(w);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "frames": Engine.Frames(int.Parse(w[1])); break;
            // Seconds become a whole frame count: with a frame time of 0.02, "wait 0.5" runs 25
            // frames.
            case "wait": Engine.Frames((int)Math.Round(double.Parse(w[1], Invariant) / Engine.FrameTime)); break;
            // An optional fourth word becomes the message argument, typed by Parse.
            case "send": Find(w[1], true).SendMessage(w[2], w.Length > 3 ? Parse(w[3]) : null); break;
            case "enter":
            case "exit": Engine.Trigger(Find(w[1], true), Find(w[2], true), w[0] == "enter"); break;
            case "hit": Engine.Collide(Find(w[1], true), Find(w[2], true), Vector(w, 3)); break;
            case "get":
            case "set":
                // "GameObject" targets the object itself; any other word picks the first
                // component, on the object or any child including inactive ones, whose short type
                // name matches, and First throws when none does.
                object target = w[2] == "GameObject" ? Find(w[1], false)
                    : Find(w[1], false).GetComponentsInChildren<Component>(true).First(c => c.GetType().Name == w[2]);
                string[] path = w[3].Split('.');
                // Every path segment but the last is walked here, so "a.b.c" ends with target
                // holding b's value.
                for (int i = 0; i < path.Length - 1; i++)
                    target = Get(target, path[i]);
                if (w[0] == "set")
                    Set(target, path.Last(), w);
                // After a set the member is read back, so the printed value is what was stored.
                Console.WriteLine(w[1] + " " + w[2] + " " + w[3] + " = " + Format(Get(target, path.Last())));
                break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    // NAME#K is the K-th object of that name; buttons and contacts reach active objects only.
    static GameObject Find(string name, bool activeOnly)
    {
        string[] parts = name.Split('#');
        // K counts from 1, so "Wolf" means "Wolf#1"; a K of 0 or past the count gives null and the
        // error below.
        int k = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return Engine.Objects.Where(g => g.name == parts[0] && (!activeOnly || g.activeInHierarchy)).ElementAtOrDefault(k - 1)
            ?? throw new ArgumentException("no object " + name);
    }

    static object Parse(string text)
    {
        // Tried in order: "3" becomes an int, "3.5" a float, "true" a bool, and "Wolf" stays text.
        if (int.TryParse(text, NumberStyles.Integer, Invariant, out int i)) return i;
        if (float.TryParse(text, NumberStyles.Float, Invariant, out float f)) return f;
        if (bool.TryParse(text, out bool b)) return b;
        return text;
    }

    static Vector3 Vector(string[] w, int from) =>
        new Vector3(float.Parse(w[from], Invariant), float.Parse(w[from + 1], Invariant), float.Parse(w[from + 2], Invariant));

    /// <summary>
    /// Instance members of any access, no statics; GetField with these flags does not find private
    /// fields declared in a base class.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static object Get(object target, string member)
    {
        Type type = target.GetType();
        // A field wins over a property of the same name; with neither, the call throws.
        FieldInfo field = type.GetField(member, Members);
        if (field != null) return field.GetValue(target);
        return type.GetProperty(member, Members)?.GetValue(target) ?? throw new ArgumentException("no member " + member);
    }

    static void Set(object target, string member, string[] w)
    {
        Type type = target.GetType();
        FieldInfo field = type.GetField(member, Members);
        PropertyInfo property = field == null ? type.GetProperty(member, Members) : null;
        Type valueType = field?.FieldType ?? property?.PropertyType ?? throw new ArgumentException("no member " + member);
        // The value comes from the fifth word on: a Vector3 takes three words, an enum its name,
        // and anything else converts invariantly, so "set Player Health maxValue 150" stores 150f.
        object value = valueType == typeof(Vector3) ? Vector(w, 4)
            : valueType.IsEnum ? Enum.Parse(valueType, w[4])
            : Convert.ChangeType(w[4], valueType, Invariant);
        if (field != null) field.SetValue(target, value);
        else property.SetValue(target, value);
    }

    /// <summary>
    /// Floats keep at most three decimals (1/3 prints 0.333, 2 prints 2); any non-string sequence
    /// prints as a bracketed list, each item formatted the same way; null prints "null".
    /// </summary>
    static string Format(object value) =>
        value is float f ? f.ToString("0.###", Invariant)
        : value is System.Collections.IEnumerable list && !(value is string) ? "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]"
        : value?.ToString() ?? "null";
}
