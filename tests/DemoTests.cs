/*
 * Exercises the demo components against the engine: trigger volumes deciding whether the
 * AudioListener is inside them, a VoiceActivity's link to a player name, and a gain display fed by
 * an audio processing setup. Create places a named GameObject at a position and records it for
 * Dispose to destroy. The gain test writes the shared VoiceSettings.Instance, so its outcome
 * depends on global state that other test classes also change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dissonance;
using Dissonance.Config;
using Dissonance.Demo;
using UnityEngine;
using Xunit;

public class DemoTests : IDisposable
{
    private readonly List<GameObject> _objects = new List<GameObject>();

    private GameObject Create(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        _objects.Add(go);
        return go;
    }

    public void Dispose()
    {
        _objects.ForEach(UnityEngine.Object.Destroy);
    }

    [Fact]
    public void TriggerEnclosesTheListenerInsideItsSphereOrBox()
    {
        var listener = Create("Listener", Vector3.zero).AddComponent<AudioListener>().transform;
        var sphere = Create("Sphere", new Vector3(10, 0, 0));
        sphere.AddComponent<SphereCollider>().radius = 3;
        var sphereTrigger = sphere.AddComponent<BaseCommsTrigger>();
        var box = Create("Box", new Vector3(0, 0, 10));
        box.AddComponent<BoxCollider>().size = new Vector3(2, 4, 2);
        var boxTrigger = box.AddComponent<BaseCommsTrigger>();

        // The sphere sits at x=10 with radius 3, so x=12.5 is 2.5 from its centre and inside. The
        // box at z=10 is 10 away, so the listener is outside it.
        listener.position = new Vector3(12.5f, 0, 0);
        Assert.True(sphereTrigger.EnclosesListener);
        Assert.False(boxTrigger.EnclosesListener);

        // x=13.5 is 3.5 from the sphere centre, beyond radius 3.
        listener.position = new Vector3(13.5f, 0, 0);
        Assert.False(sphereTrigger.EnclosesListener);

        // Box size (2,4,2) gives half extents (1,2,1) about (0,0,10), so (0.5,1.5,10) lies inside.
        listener.position = new Vector3(0.5f, 1.5f, 10);
        Assert.True(boxTrigger.EnclosesListener);

        // x=1.5 is 0.5 past the box's x half extent of 1.
        listener.position = new Vector3(1.5f, 0, 10);
        Assert.False(boxTrigger.EnclosesListener);
    }

    [Fact]
    public void ActivityIsLinkedToARemoteNameOnly()
    {
        var go = Create("Avatar", Vector3.zero);
        var comms = go.AddComponent<DissonanceComms>();
        comms.LocalPlayerName = "A";
        var activity = go.AddComponent<VoiceActivity>();
        activity.Comms = comms;

        // With no PlayerName set, and with the local player's own name A, the activity is not
        // linked; only another name such as B counts.
        Assert.False(activity.IsLinkedToRemoteName);
        activity.PlayerName = "A";
        Assert.False(activity.IsLinkedToRemoteName);
        activity.PlayerName = "B";
        Assert.True(activity.IsLinkedToRemoteName);
    }

    [Fact]
    public void MaxGainHoldsWhileGainsFollowTheLatestFrame()
    {
        // VoiceSettings.Instance is shared by every test, so this test sets the two values it
        // relies on itself.
        VoiceSettings.Instance.ChannelMode = ChannelMode.Disabled;
        VoiceSettings.Instance.Level = 0;
        var samples = new float[VoiceSettingsBinder.FrameSize * 40];
        // Only the first half of the 40 frames holds a 300 Hz tone at amplitude 0.3. The rest
        // stays zero, so the latest gains fall below the peak seen earlier.
        for (var i = 0; i < samples.Length / 2; i++)
            samples[i] = 0.3f * (float)Math.Sin(2 * Math.PI * 300 * i / 48000);
        var clip = AudioClip.Create("drop", samples.Length, 1, 48000, false);
        clip.SetData(samples, 0);
        var setup = Create("Setup", Vector3.zero).AddComponent<AudioProcessingTestSetup>();
        setup.Clip = clip;
        var display = Create("Display", Vector3.zero);
        // The display gets a child Maximum with its own child Active, plus a Bar transform whose
        // vertical scale is checked against the first gain.
        var maximum = new GameObject("Maximum").transform;
        maximum.SetParent(display.transform);
        new GameObject("Active").transform.SetParent(maximum);
        var bar = (RectTransform)new GameObject("Bar").transform;
        bar.SetParent(display.transform);
        display.AddComponent<AudioProcessingGainsDisplay>().Bars = new[] { bar };

        var largest = 0.0;
        // Each frame advances 0.01 s, and the largest gain seen in any frame is tracked to compare
        // with MaxGain.
        for (var frame = 0; frame < 40; frame++)
        {
            Engine.RunFrame(0.01f);
            largest = Math.Max(largest, setup.GetGains().Max());
        }

        // MaxGain must equal the running peak over all frames, while the current gains have
        // dropped. The bar's y scale follows the latest first gain, not the peak.
        Assert.Equal(largest, setup.MaxGain);
        Assert.True(setup.GetGains().Max() < largest);
        Assert.Equal(setup.GetGains()[0], bar.localScale.y);
    }
}
