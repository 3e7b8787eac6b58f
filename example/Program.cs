// The game's start: builds the scene, runs its frames in real time, feeds the terminal's keys to Input
// and shows the screen on the console. PlayerPrefs are kept in PlayerPrefs.txt in the working folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    const float Frame = 0.02f, Hold = 0.5f;

    public static void Main()
    {
        PlayerPrefs.path = Path.GetFullPath("PlayerPrefs.txt");
        var screen = new Screen(Console.Out);
        Console.SetOut(screen);
        Scene scene = Scene.Build();
        var keys = new ConcurrentQueue<ConsoleKeyInfo>();
        new Thread(() =>
        {
            while (true)
            {
                keys.Enqueue(Console.ReadKey(true));
            }
        }) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        for (long n = 1; ; n++)
        {
            while (keys.TryDequeue(out ConsoleKeyInfo key))
            {
                if (key.Key == ConsoleKey.Escape)
                {
                    return;
                }
                Feed(key);
            }
            Engine.Frame(Frame);
            screen.Show(scene);
            Thread.Sleep((int)Math.Max(0, n * Frame * 1000 - clock.ElapsedMilliseconds));
        }
    }

    static void Feed(ConsoleKeyInfo key)
    {
        KeyCode code = key.Key switch
        {
            ConsoleKey.UpArrow => KeyCode.UpArrow,
            ConsoleKey.DownArrow => KeyCode.DownArrow,
            ConsoleKey.LeftArrow => KeyCode.LeftArrow,
            ConsoleKey.RightArrow => KeyCode.RightArrow,
            _ => (KeyCode)char.ToLower(key.KeyChar)
        };
        if (key.Key == ConsoleKey.Enter || key.Key == ConsoleKey.Backspace)
        {
            Input.Type(key.Key == ConsoleKey.Enter ? "\n" : "\b");
        }
        else if (key.KeyChar >= ' ')
        {
            Input.Type(key.KeyChar.ToString());
        }
        if (Enum.IsDefined(code))
        {
            Input.Press(code, Hold);
        }
    }
}

// What a person sees: each text as it changes (typing shows as it is typed), the offering's picture,
// and about once a second in a battle the player's health and who is left. Log lines start on a line of their own.
class Screen : TextWriter
{
    readonly TextWriter console;
    readonly Dictionary<object, string> shown = new Dictionary<object, string>();
    object typing;
    float nextStatus;

    public Screen(TextWriter console)
    {
        this.console = console;
    }

    public override Encoding Encoding => console.Encoding;

    public override void Write(char value)
    {
        if (typing != null)
        {
            typing = null;
            console.Write('\n');
        }
        console.Write(value);
    }

    public void Show(Scene scene)
    {
        scene.texts.ForEach(t => Show(t, t.text));
        Show(scene.intro.inputName, scene.intro.inputName.text);
        Sprite picture = scene.sacrifice.thing.sprite;
        Show(scene.sacrifice.thing, picture == null ? "" : "[picture: " + picture.name + "]");
        GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
        if (player.Length > 0 && scene.battle.gameObject.activeSelf && UnityEngine.Time.time >= nextStatus)
        {
            nextStatus = UnityEngine.Time.time + 1;
            WriteLine($"[battle] health {player[0].GetComponent<Character>().health:F0} | allies {GameObject.FindGameObjectsWithTag("PlayerTeam").Length} | enemies {GameObject.FindGameObjectsWithTag("EnemyTeam").Length}");
        }
    }

    void Show(object key, string text)
    {
        string old = shown.GetValueOrDefault(key, "");
        shown[key] = text;
        if (text != old && text != "")
        {
            console.Write(typing == key && text.StartsWith(old) ? text.Substring(old.Length) : (typing != null ? "\n" : "") + text);
            typing = key;
        }
    }
}
