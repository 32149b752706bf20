using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, a fresh data folder and its own game server on this machine.
public abstract class GameTest : IDisposable
{
    protected readonly GameServer.Server Server = GameServer.Server.Start();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        RestoreGameStatics();
        Host.Reset(Server.Url, DataPath);
    }

    // A test is a fresh start of the game: its static fields holding plain values, objects or coroutines start as they did.
    static List<(FieldInfo field, object value)> statics;
    static void RestoreGameStatics()
    {
        if (statics == null)
        {
            statics = new List<(FieldInfo, object)>();
            foreach (Type type in typeof(GameSession).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters || type.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || field.IsInitOnly) continue;
                    Type t = field.FieldType;
                    if (!(t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t == typeof(Coroutine))) continue;
                    try { statics.Add((field, field.GetValue(null))); } catch (TypeInitializationException) { }
                }
            }
        }
        foreach ((FieldInfo field, object value) in statics) field.SetValue(null, value);
        GuiManager.gui_stack.Clear();   // no view open
    }

    public virtual void Dispose()
    {
        PlayerLoop.Reset();
        Server.Dispose();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    // The dialog of that name the game has open, if any.
    protected static Message Dialog(string name) => UnityEngine.Object.FindObjectsOfType<Message>().FirstOrDefault(m => m.name == name);

    // Types into the dialog's first input and presses its button, as NGUI does.
    protected static void Answer(Message m, string text, int button = 0)
    {
        m.Inputs[0].Text = text;
        m.Buttons[button].SendMessage("OnPress", true);
        PlayerLoop.Frame();
    }

    protected static bool RunUntil(Func<bool> done, float maxRealSeconds = 10) => PlayerLoop.RunUntil(done, maxRealSeconds);
}
