/*
 * Checks DissonanceComms through its interfaces: token bookkeeping, one connection state seen
 * through two interfaces, and text delivery between players. Player gives each GameObject a
 * LoopbackNetwork and then a DissonanceComms component, and records the GameObject so Dispose
 * destroys it after the test. The text tests run one engine frame before sending. They then hook
 * ProcessingChatMessage on the receivers and compare the collected strings, so the list order is
 * the delivery order.
 */
using System;
using System.Collections.Generic;
using Dissonance;
using UnityEngine;
using Xunit;

public class CommsTests : IDisposable
{
    /// <summary>
    /// Every GameObject made by Player, kept so Dispose can destroy them after each test.
    /// </summary>
    private readonly List<GameObject> _objects = new List<GameObject>();

    private DissonanceComms Player(string name)
    {
        var go = new GameObject(name);
        _objects.Add(go);
        go.AddComponent<LoopbackNetwork>();
        var comms = go.AddComponent<DissonanceComms>();
        comms.LocalPlayerName = name;
        return comms;
    }

    public void Dispose()
    {
        _objects.ForEach(UnityEngine.Object.Destroy);
    }

    [Fact]
    public void TokensAreAddedOnceAndRemovedOnce()
    {
        ICommsTrigger comms = Player("A");

        // AddToken reports whether the set changed: true for the first "red" and false for the
        // duplicate. RemoveToken follows the same rule, and ContainsToken answers false for null.
        Assert.True(comms.AddToken("red"));
        Assert.False(comms.AddToken("red"));
        Assert.True(comms.ContainsToken("red"));
        Assert.False(comms.ContainsToken(null));
        Assert.True(comms.RemoveToken("red"));
        Assert.False(comms.RemoveToken("red"));
        Assert.False(comms.ContainsToken("red"));
    }

    [Fact]
    public void ActivationAndSourceShareOneConnectionState()
    {
        var comms = Player("A");

        ((IVoiceActivation)comms).Packet = ConnectionState.High;

        // Packet written through IVoiceActivation is read back as Packet2 through IAudioSource, so
        // both interfaces see one stored value on the component.
        Assert.Equal(ConnectionState.High, ((IAudioSource)comms).Packet2);
    }

    [Fact]
    public void RoomTextReachesEveryOtherPeerWithTheSendersName()
    {
        var a = Player("A");
        var b = Player("B");
        var c = Player("C");
        // One 0.02 s frame runs before any handler is hooked or text is sent, so all three players
        // have had an update first.
        Engine.RunFrame(0.02f);
        var received = new List<string>();
        a.ProcessingChatMessage += m => received.Add("A<" + m.SenderNickname + ":" + m.Message);
        b.ProcessingChatMessage += m => received.Add("B<" + m.SenderNickname + ":" + m.Message);
        c.ProcessingChatMessage += m => received.Add("C<" + m.SenderNickname + ":" + m.Message);

        b.Text.Register("Global", "hello");

        // The sender B does not hear its own room text. The expected list puts A before C, so
        // delivery follows the order the players were created.
        Assert.Equal(new[] { "A<B:hello", "C<B:hello" }, received);
    }

    [Fact]
    public void WhisperReachesOnlyTheNamedPlayer()
    {
        var a = Player("A");
        var b = Player("B");
        var c = Player("C");
        Engine.RunFrame(0.02f);
        var received = new List<string>();
        a.ProcessingChatMessage += m => received.Add("A<" + m.Message);
        c.ProcessingChatMessage += m => received.Add("C<" + m.Message);

        // Text addressed by player name reaches only that player. A name that matches no player
        // delivers nothing and does not throw.
        b.Text.Unregister("A", "psst");
        b.Text.Unregister("Nobody", "lost");

        Assert.Equal(new[] { "A<psst" }, received);
    }
}
