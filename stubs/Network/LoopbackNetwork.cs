// A loopback stand-in for the game's network, not a network: every LoopbackNetwork in the process
// is a peer, named by the player name it is connected with, and text goes straight from one peer to
// the others. Voice and the other events are not carried.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LoopbackNetwork : MonoBehaviour, AudioFormat
{
    private static readonly List<LoopbackNetwork> Peers = new List<LoopbackNetwork>();

    public string PlayerName { get; private set; }

    public INetworkHandle Connection => Peers.Contains(this) ? INetworkHandle.Connected : INetworkHandle.Disconnected;

    public Command State => Command.Client;

    public event Action<Command> StateChanged;
    public event Action<string, ErrorCode> ChannelJoined;
    public event Action<string> UserJoined;
    public event Action<MessageFrame> MessageReceived;
    public event Action<ChatMessage> StatusChanged;
    public event Action<string> ErrorRaised;
    public event Action<string> UserLeft;
    public event Action<ValidationResult> ParticipantAdded;
    public event Action<ValidationResult> ParticipantRemoved;

    public void Connect(string name, SymbolTable symbols, ValueFactory factory, ValueLoader loader, ErrorCode code)
    {
        PlayerName = name;
        Peers.Add(this);
    }

    private void OnDestroy()
    {
        Peers.Remove(this);
    }

    public void SendVoice(ArraySegment<byte> data)
    {
    }

    /// <summary>
    /// To a room, every other peer receives the text; to a player, the peer of that name alone.
    /// </summary>
    public void SendText(string data, AuthToken token, string target)
    {
        var message = new ChatMessage(PlayerName, data);
        foreach (var peer in Peers.Where(p => p != this && (token == AuthToken.Room || p.PlayerName == target)).ToList())
            peer.StatusChanged?.Invoke(message);
    }
}
