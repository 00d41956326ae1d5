// Plays the engine's part and the game's: builds the scenes that the demo components expect, runs
// frames on the engine stand-in and prints what the components show.
using System;
using System.Linq;
using Dissonance;
using Dissonance.Config;
using Dissonance.Demo;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    const float FrameTime = 0.1f;

    /// <summary>
    /// Runs count frames in turn and calls afterEach after each one with the frame's index, from 0
    /// to count - 1; with a count of 0 nothing runs.
    /// </summary>
    static void Frames(int count, Action<int> afterEach = null)
    {
        for (var i = 0; i < count; i++)
        {
            Engine.RunFrame(FrameTime);
            afterEach?.Invoke(i);
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Passing false keeps the child's local position at zero, so the child sits where its
        // parent is.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static DissonanceComms Player(string name)
    {
        var go = new GameObject("Player " + name);
        go.AddComponent<LoopbackNetwork>();
        var comms = go.AddComponent<DissonanceComms>();
        comms.LocalPlayerName = name;
        return comms;
    }

    static void Main()
    {
        Console.WriteLine("== Comms component");
        Microphone.devices = new[] { "Built-in Microphone", "USB Headset" };
        var a = Player("A");
        var b = Player("B");
        // The first of these frames runs Start on both players' scripts.
        Frames(3);
        // C# evaluates the concatenation left to right, so the calls run in the printed order:
        // red, red again, then blue.
        Console.WriteLine("added red: " + a.AddToken("red") + ", added red again: " + a.AddToken("red") + ", added blue: " + a.AddToken("blue"));
        Console.WriteLine("removed red: " + a.RemoveToken("red") + ", removed red again: " + a.RemoveToken("red"));
        Console.WriteLine("holds red: " + a.ContainsToken("red") + ", holds blue: " + a.ContainsToken("blue"));
        Console.WriteLine("microphones: " + string.Join(", ", a.AvailableMicrophones));

        Console.WriteLine();
        Console.WriteLine("== Chat log of player A");
        var chat = new GameObject("Chat");
        chat.AddComponent<CanvasGroup>();
        // Panel/Log is built before ChatLogController is added because AddComponent runs its Awake
        // and OnEnable straight away. Comms is assigned only afterwards, so it is first in place
        // for Start on the next frame.
        var log = Child(Child(chat, "Panel"), "Log");
        chat.AddComponent<ChatLogController>().Comms = a;
        var alpha = chat.GetComponent<CanvasGroup>();
        // Counts the rows already printed, so each PrintLog prints only the rows beyond that
        // count.
        var shown = 0;
        void PrintLog(string when)
        {
            // Rows are the active Text children of Log, in child order.
            var rows = Enumerable.Range(0, log.transform.childCount).Select(i => log.transform.GetChild(i).GetComponent<Text>()).Where(t => t.gameObject.activeSelf).ToList();
            foreach (var row in rows.Skip(shown))
                Console.WriteLine($"  row {rows.IndexOf(row) + 1}: {row.text}");
            shown = rows.Count;
            // The label is left-aligned in 28 columns so that the alpha values line up.
            Console.WriteLine($"{when,-28} alpha {alpha.alpha:0.00}");
        }
        Frames(1);
        PrintLog("started");
        Frames(70);
        PrintLog("7 s after the start");
        b.Text.Register("Global", "hello");
        Frames(1);
        PrintLog("B says hello to Global");
        Frames(103);
        PrintLog("10.3 s after hello");
        b.Text.Unregister("A", "psst, only you can read this");
        Frames(1);
        PrintLog("B whispers to A");
        a.Text.Unregister("Nobody", "is anyone there?");
        Frames(1);
        PrintLog("A writes to a missing player");
        // The whisper's frame, the frame after A's message and these 93 make 95 frames, or 9.5 s.
        // Six more make 10.1 s, and two more make 10.3 s.
        Frames(93);
        PrintLog("9.5 s after the whisper");
        Frames(6);
        PrintLog("10.1 s after: fading");
        Frames(2);
        PrintLog("10.3 s after");

        Console.WriteLine();
        Console.WriteLine("== Speaker indicators");
        GameObject Avatar(string name, string player)
        {
            var avatar = new GameObject(name);
            var activity = avatar.AddComponent<VoiceActivity>();
            activity.Comms = a;
            activity.PlayerName = player;
            Child(avatar, "Indicator").AddComponent<Light>();
            // SpeakerIndicator is added last so that VoiceActivity, its two fields and the
            // Indicator child with its Light are all in place when its Awake and OnEnable run.
            avatar.AddComponent<SpeakerIndicator>();
            return avatar;
        }
        // A is the local player's name, so only this remote avatar has IsLinkedToRemoteName true.
        var remote = Avatar("Avatar of B", "B");
        var local = Avatar("Avatar of A", "A");
        void PrintIndicator(GameObject avatar)
        {
            var indicator = avatar.transform.Find("Indicator");
            Console.WriteLine($"  {avatar.name}: shown {indicator.gameObject.activeSelf}, height {indicator.localScale.y:0.00}, light {indicator.GetComponent<Light>().intensity:0.00}");
        }
        // Prints the remote avatar after each of 12 frames, covering 1.2 s.
        Frames(12, i => PrintIndicator(remote));
        PrintIndicator(local);
        // A null PlayerName makes IsLinkedToRemoteName false.
        remote.GetComponent<VoiceActivity>().PlayerName = null;
        Frames(1);
        Console.WriteLine("unlinked:");
        PrintIndicator(remote);

        Console.WriteLine();
        Console.WriteLine("== Trigger visualizer");
        var listener = new GameObject("Listener").AddComponent<AudioListener>().transform;
        listener.position = new Vector3(0, 0, -20);
        GameObject Trigger(string name, Vector3 position)
        {
            var trigger = new GameObject(name);
            trigger.transform.position = position;
            trigger.AddComponent<BaseCommsTrigger>();
            return trigger;
        }
        // A listener at (11, 0, 0) is at (1, 0, 0) in this trigger's space. That is one unit from
        // the centre, inside radius 3.
        Trigger("Sphere trigger", new Vector3(10, 0, 0)).AddComponent<SphereCollider>().radius = 3;
        // A listener at (1, 0, 12) is at (1, 0, 2) in the box's space, within the half sizes 2, 1
        // and 3.
        Trigger("Box trigger", new Vector3(0, 0, 10)).AddComponent<BoxCollider>().size = new Vector3(4, 2, 6);
        var disabled = Trigger("Disabled trigger", new Vector3(-10, 0, 0));
        disabled.AddComponent<SphereCollider>().radius = 3;
        // EnclosesListener does not read enabled, so this trigger still reports a listener at
        // (-10, 0, 0) as inside. Only the printed output shows how the visualizer treats it.
        disabled.GetComponent<BaseCommsTrigger>().enabled = false;
        var visualizerObject = new GameObject("Visualizer");
        visualizerObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { color = new Color(0.2f, 0.2f, 0.2f) };
        visualizerObject.AddComponent<TriggerVisualizer>();
        // GameObject.Find sees only active objects, and it runs right after AddComponent. It finds
        // the cube only if the visualizer has made that object active by then; otherwise cube is
        // null.
        var cube = GameObject.Find("Comms Volume Visualization").transform;
        void Move(string where, Vector3 position)
        {
            listener.position = position;
            Console.WriteLine("listener " + where + ":");
            // Eleven frames, with prints at indices 0, 5 and 10: 0.1, 0.6 and 1.1 s after the
            // move.
            Frames(11, i =>
            {
                if (i % 5 == 0)
                    Console.WriteLine($"  parent {cube.parent?.gameObject.name ?? "none"}, scale {cube.localScale}, colour {cube.GetComponentInChildren<Renderer>().material.color}");
            });
        }
        Move("into the sphere", new Vector3(11, 0, 0));
        Move("into the box", new Vector3(1, 0, 12));
        Move("out of every trigger", new Vector3(0, 0, -20));
        Move("into the disabled trigger", new Vector3(-10, 0, 0));

        Console.WriteLine();
        Console.WriteLine("== Audio processing gains");
        // The settings are set before the test setup is added, so they are in place when its Start
        // creates the session on the next frame.
        VoiceSettings.Instance.ChannelMode = ChannelMode.Moderate;
        VoiceSettings.Instance.Level = 0.3f;
        var random = new Random(1);
        // Four seconds at 48000 Hz is 192000 samples. A 220 Hz tone of amplitude 0.02 is gated by
        // t / 12000 % 2 with integer division, so it is off for samples 0 to 11999, on for 12000
        // to 23999, and so on in quarter seconds. Uniform noise of up to 0.005 comes from a seeded
        // Random, so every run gives the same samples.
        var samples = Enumerable.Range(0, 48000 * 4).Select(t => 0.02f * (float)Math.Sin(2 * Math.PI * 220 * t / 48000) * (t / 12000 % 2) + 0.005f * (float)(random.NextDouble() * 2 - 1)).ToArray();
        var clip = AudioClip.Create("quiet tone under noise", samples.Length, 1, 48000, false);
        clip.SetData(samples, 0);
        new GameObject("Test setup").AddComponent<AudioProcessingTestSetup>().Clip = clip;
        var display = new GameObject("Gains display");
        var bars = new[] { Child(display, "Noise suppression").transform, Child(display, "Automatic gain").transform };
        var maximum = Child(Child(display, "Maximum"), "Active").transform;
        display.AddComponent<AudioProcessingGainsDisplay>().Bars = bars.Cast<RectTransform>().ToArray();
        // The condition i % 20 == 19 prints after frames 20, 40 and so on through 400.
        Frames(400, i =>
        {
            if (i % 20 == 19)
                Console.WriteLine($"  frame {i + 1,3}: noise suppression {bars[0].localScale.y:0.00}, automatic gain {bars[1].localScale.y:0.00}, maximum {maximum.localScale.y:0.00}");
        });
    }
}
