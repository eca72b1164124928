// Boots the game the way play/ does, each test in a fresh engine with its own save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class GameBoot
{
    private static Dictionary<FieldInfo, object> firstValues;

    public static string Folder { get; private set; }

    // A fresh engine, save folder and server, the scenes named, the first scene loaded and run until the game is up.
    public static void Start(float seconds = 20f)
    {
        Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // The server's own folder beside it: a Restart finds the same server, a new test a fresh one.
        Environment.SetEnvironmentVariable("PLAYFAB_DATA_PATH", Folder + "-server");
        Restart(seconds);
    }

    // The same save and server folders, as a second start of the game finds them.
    public static void Restart(float seconds = 20f)
    {
        Host.Reset(Folder);
        // A new start of the game is a new process: the game's static fields start again from their first values.
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            {
                if (!t.IsGenericTypeDefinition)
                {
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsLiteral)
                        {
                            firstValues[f] = f.GetValue(null);
                        }
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> first in firstValues)
        {
            first.Key.SetValue(null, first.Value);
        }
        Scenes.Register();
        Host.LoadScene(Scenes.First);
        Host.Run(seconds);
    }

    // A returning player's start: a save with the tutorial quests done, at a distance, saved now; more() edits it first.
    public static void StartReturning(int distance, Action<GameData> more = null)
    {
        Start(0f);
        GameData save = new GameData { version = "1.0" };
        foreach (QuestData q in QuestManager.Instance.config._scriptedQuests)
        {
            save.Quest.ScriptedQ.Add(new QuestSaveData { ID = q.QuestID, Target = q.target, Done = true });
        }
        save.GameSave.comicDone = true;
        save.Enemy.lvl = save.Enemy.maxLvl = distance;
        save.GameSave.LastSaveTime = DateTime.UtcNow.ToString();
        more?.Invoke(save);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Cookie", JsonUtility.ToJson(save));
        Host.Run(14f);
    }

    // A first run's way in: the comic's pages tapped through, the star map opened and closed on PLAY.
    public static void PlayFromHomeScreen()
    {
        Tap(25);
        Host.Run(3f);
        ((StarMapUIHandler)Host.Find(typeof(StarMapUIHandler))).Show(true);
        Host.Run(8f);
        ((StarMapUIHandler)Host.Find(typeof(StarMapUIHandler))).Hide();
        Host.Run(5f);
    }

    // Then the first quest's start, as its buttons would: the pointer at PLAY hidden, the name popup continued,
    // the first dialogue tapped away; the game runs unpaused.
    public static void PassTutorialStart()
    {
        ((UIPointerController)Host.Find(typeof(UIPointerController))).Hide();
        ((NamePopup)Host.Find(typeof(NamePopup))).ContinueTrigger();
        Host.Run(2f);
        Tap(3);
    }

    public static void Tap(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Tap(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            Host.Run(0.2f);
        }
    }

    // A private member of a live object, as the screen or the inspector would show it.
    public static T Get<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
            PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (p != null)
            {
                return (T)p.GetValue(target);
            }
        }
        throw new ArgumentException(name);
    }
}
