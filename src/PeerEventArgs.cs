/*
 * A room session contract: it reports its name, channels, join time, player names and connection
 * state, and raises events as these change.
 */
using System;
using System.Collections.ObjectModel;
using Dissonance;
using JetBrains.Annotations;

public interface PeerEventArgs
{
	[NotNull]
	string RoomName { get; }

	ReadOnlyCollection<ModuleReference> Channels { get; }

	DateTime JoinedAt { get; }

	/// <summary>
	/// Each player event passes the session itself and a string.
	/// </summary>
	event Action<PeerEventArgs, string> PlayerJoined;

	event Action<PeerEventArgs, string> PlayerLeft;

	event Action Connected;

	event Action Disconnected;

	event Action<MessageFrame> PositionUpdated;

	ReadOnlyCollection<string> PlayerNames { get; }

	bool IsConnected { get; }

	void JoinRoom(string voice);

	void Reset();
}
