// The host's part of starting the game: it names each scene's roots, loads the first scene, steps frames and quits as a device does.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Scenes are registered before the first scene loads. With an argument, the game steps that
    /// many seconds and quits; without one, it runs commands read from standard input until the
    /// input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        Scenes.Register();
        Host.LoadScene(Scenes.First);
        if (args.Length > 0)
        {
            Host.Run(float.Parse(args[0], CultureInfo.InvariantCulture));
            Host.Quit();
            return;
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped as comments.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            try
            {
                Command(words);
            }
            catch (Exception e)
            {
                // A failing command prints its message and the loop goes on. The inner exception
                // is shown because a reflective Invoke wraps the method's own exception in a
                // TargetInvocationException.
                Console.WriteLine("> " + line + ": " + (e.InnerException ?? e).Message);
            }
        }
        // The input is over: the game quits as on a device.
        Host.Quit();
    }

    private static void Command(string[] words)
    {
        // A command missing its argument throws an IndexOutOfRangeException, which Main reports.
        // An unknown command prints the usage.
        switch (words[0])
        {
            case "run":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                // With no count, tap taps once. Each tap hits the screen centre and then steps 0.2
                // s so the game can react.
                int count = words.Length > 1 ? int.Parse(words[1]) : 1;
                for (int i = 0; i < count; i++)
                {
                    Host.Tap(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
                    Host.Run(0.2f);
                }
                break;
            case "key":
                Host.PressKey(Enum.Parse<KeyCode>(words[1]));
                Host.Run(0.2f);
                break;
            case "network":
                // Any word other than "on" turns the network off.
                Host.SetNetwork(words[1] == "on");
                break;
            case "press":
                Press(words[1], words.Skip(2).ToArray());
                break;
            case "away":
                Host.Away(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.WriteLine("> " + words[1] + " = " + Show(words[1]));
                break;
            default:
                Console.WriteLine("> commands: run S | tap N | key NAME | network off|on | away S | press Type.Method [args] | show Type.member[.member...]");
                break;
        }
    }

    /// <summary>
    /// Members of any visibility, on instances or statics.
    /// </summary>
    private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    private static Component Live(string typeName)
    {
        // The type is looked up in GameManager's assembly first, then in Host's.
        Type type = typeof(GameManager).Assembly.GetType(typeName) ?? typeof(Host).Assembly.GetType(typeName);
        if (type == null)
        {
            throw new ArgumentException("no type " + typeName);
        }
        Component live = (Component)Host.Find(type);
        if (live == null)
        {
            throw new ArgumentException("no live " + typeName + " in the scene");
        }
        return live;
    }

    private static void Press(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string owner = target.Substring(0, dot);
        // An owner that itself has a dot, e.g. "GameManager.Variables", is resolved as a Show
        // path; otherwise it is the live component of that type.
        object live = owner.Contains('.') ? Show(owner) : Live(owner);
        string name = target.Substring(dot + 1);
        // Takes the first method with that name and the same number of parameters; if none
        // matches, First throws.
        MethodInfo method = live.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length);
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            // Enums parse by name, and other types convert with the invariant culture, so "1.5"
            // becomes the float 1.5.
            values[i] = type.IsEnum ? Enum.Parse(type, args[i]) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
        }
        object result = method.Invoke(live, values);
        Console.WriteLine("> " + target + (result != null ? " -> " + result : ""));
    }

    /// <summary>
    /// For "GameManager.Variables.QTESpawnRate", the walk starts at the live GameManager and reads
    /// each member in turn. A number segment indexes into a list.
    /// </summary>
    private static object Show(string path)
    {
        string[] parts = path.Split('.');
        object value = Live(parts[0]);
        foreach (string part in parts.Skip(1))
        {
            if (int.TryParse(part, out int index) && value is System.Collections.IList list)
            {
                value = list[index];
                continue;
            }
            Type type = value.GetType();
            FieldInfo field = null;
            PropertyInfo property = null;
            // The walk climbs the base types one at a time with DeclaredOnly, so private members
            // of base classes are found too. A field wins over a property of the same name.
            for (Type t = type; t != null && field == null && property == null; t = t.BaseType)
            {
                field = t.GetField(part, All | BindingFlags.DeclaredOnly);
                property = field == null ? t.GetProperty(part, All | BindingFlags.DeclaredOnly) : null;
            }
            if (field == null && property == null)
            {
                throw new ArgumentException("no member " + part + " on " + type.Name);
            }
            value = field != null ? field.GetValue(value) : property.GetValue(value);
            // A null member ends the walk as the text "null", even when more segments follow.
            if (value == null)
            {
                return "null";
            }
        }
        return value;
    }
}
