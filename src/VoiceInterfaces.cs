/*
 * Declares the interface contracts and enums that the voice code is written against. Nothing here
 * has a body, so all behaviour comes from the types that implement these contracts. Several
 * contracts build on one another: IVoiceSource extends IFrameSource and DataSource, and its Setup
 * method takes an IAudioSource together with a CachePolicy. JetBrains nullability and contract
 * annotations record which arguments, results and out values may or may not be null.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public interface IVoiceSource : IFrameSource, DataSource {
	bool IsMuted{ get; set; }
	/// <summary>
	/// Adds a settable UserName beside the read-only one inherited from DataSource. One public
	/// property with a getter and a setter satisfies both, while explicit implementations could
	/// return different values.
	/// </summary>
	string UserName{ get; set; }
	void Reset();
	void StartTalking();
	void StopTalking();
	bool IsSpeaking{ get; set; }
	ErrorCode Channel{ get; set; }
	void SetTransform(Vector3 position, Quaternion rotation);
	float Volume{ get; set; }
	void HandleMessage(MessageFrame message);
	void Flush();
	void Setup(IAudioSource source, CachePolicy policy);
}

public interface ICommsTrigger {
	IEnumerable<string> AvailableMicrophones{ get; }
	/// <summary>
	/// Only ContainsToken accepts a null token; AddToken and RemoveToken require a non-null one.
	/// </summary>
	bool ContainsToken([CanBeNull] string token);
	bool AddToken([NotNull] string token);
	bool RemoveToken([NotNull] string token);
}

internal interface AudioNode : IDisposable {
	float PacketLoss{ set; }
	int Delay{ get; }
	int Lookahead{ get; }
	ArraySegment<byte> Encode(ArraySegment<float> samples, ArraySegment<byte> output);
	void Reset();
}

/// <summary>
/// The struct constraint makes the TPeer? in the peer lists a Nullable&lt;TPeer&gt;, so each entry
/// can hold either a peer or no value.
/// </summary>
internal interface ChannelMap<TPeer> where TPeer : struct {
	void SendReliable(ArraySegment<byte> packet);
	void SendUnreliable(ArraySegment<byte> packet);
	void SendToPeers(ushort senderId, [NotNull] IList<Message<TPeer?>> peers, ArraySegment<byte> packet);
	void SendToPeersUnreliable(ushort senderId, [NotNull] IList<Message<TPeer?>> peers, ArraySegment<byte> packet);
	byte[] SerializeState();
	void RestoreState(byte[] data);
}

/// <summary>
/// The members take the implicit values Low = 0, Medium = 1 and High = 2, so inserting a member
/// shifts the numbers of the ones after it.
/// </summary>
public enum ChannelOptions {
	Low,
	Medium,
	High
}

public interface IAudioSource {
	ConnectionState Packet2{ get; }
}

public interface DataSource {
	string UserName{ get; }
	bool IsConnected{ get; }
	bool IsReady{ get; }
	float Gain{ get; }
	float? Threshold{ get; }
	float Level{ get; }
	ConnectionState LastPacket{ get; }
}

/// <summary>
/// Values run from Trace = 0 to Error = 4 in declaration order.
/// </summary>
public enum CallerInfo {
	Trace,
	Debug,
	Info,
	Warn,
	Error
}

internal interface IVoiceActivation {
	ConnectionState Packet{ get; set; }
}

public interface AudioFormat {
	INetworkHandle Connection{ get; }
	void Connect(string name, SymbolTable symbols, ValueFactory factory, ValueLoader loader, ErrorCode code);
	event Action<Command> StateChanged;
	Command State{ get; }
	event Action<string, ErrorCode> ChannelJoined;
	event Action<string> UserJoined;
	event Action<MessageFrame> MessageReceived;
	event Action<ChatMessage> StatusChanged;
	event Action<string> ErrorRaised;
	event Action<string> UserLeft;
	event Action<ValidationResult> ParticipantAdded;
	event Action<ValidationResult> ParticipantRemoved;
	void SendVoice(ArraySegment<byte> data);
	void SendText(string data, AuthToken token, string target);
}

public interface IVoiceParticipant {
	string RoomName{ get; set; }
	ActivationMode Settings{ get; set; }
	bool IsMuted{ get; set; }
	bool IsDeafened{ get; set; }
	string SessionId{ get; set; }
	ConnectionState LastPacket{ get; set; }
	bool IsTalking{ get; }
	void ToggleMute();
}

internal interface AudioStats {
	[NotNull] AudioBuffer Peers{ get; }
	uint Count{ get; }
	bool ProcessSamples(ArraySegment<float> samples);
	void Reset();
}

public interface IDeviceEnumerator {
	void GetDevices(List<string> devices);
}

internal interface HostBase<TPeer> {
	uint Id{ get; }
	void SendToGroup([NotNull] List<TPeer> peers, ArraySegment<byte> packet);
	void SendToPeer(TPeer peer, ArraySegment<byte> packet);
	/// <summary>
	/// The list overload of SendToPeer has the same parameters as SendToGroup and differs only by
	/// name.
	/// </summary>
	void SendToPeer([NotNull] List<TPeer> peers, ArraySegment<byte> packet);
}

internal interface IAudioStream {
	bool IsActive{ get; }
	void Start();
	void Stop();
}

internal interface AudioNode2 {
	[NotNull] AudioBuffer Peers{ get; }
	int Read([NotNull] float[] buffer, int offset, int count);
}

internal interface ChatClientBase {
	void Join(string name);
	void Leave(string name);
	void Send(MessageFrame frame);
	byte[] Receive();
}

public interface ChannelRoom {
	string Name{ get; }
	Vector3 Position{ get; }
	Quaternion Rotation{ get; }
	PlayerLocality Room{ get; }
	bool IsLocal{ get; }
}

internal interface PeerCollection<TPeer> {
	/// <summary>
	/// A false return guarantees a null peer and a true return a non-null one, so callers test the
	/// result before using the out value.
	/// </summary>
	[ContractAnnotation("=>false,peer:null; =>true,peer:notnull")]
	bool TryGetPeer(ushort playerId, out Message<TPeer> peer);
	[ContractAnnotation("=>false,peer:null; =>true,peer:notnull")]
	bool TryGetPeerByName([NotNull] string playerName, out Message<TPeer> peer);
	[ContractAnnotation("=>false,peers:null; =>true,peers:notnull")]
	bool TryGetPeers([NotNull] string roomName, out List<Message<TPeer>> peers);
	[ContractAnnotation("=>false,peers:null; =>true,peers:notnull")]
	bool TryGetPeers(ushort roomId, out List<Message<TPeer>> peers);
}

/// <summary>
/// Implementers are disposable, and Stats is declared never null.
/// </summary>
public interface IIdentifiable<T> : IDisposable {
	T Value{ get; }
	ushort Index{ get; }
	[NotNull] CreationContext Stats{ get; }
}

/// <summary>
/// Both lookups can report absence: FindId through a null ushort? and GetName through a null
/// string. The name passed to FindId must not be null.
/// </summary>
internal interface ErrorInfoBase {
	ushort? FindId([NotNull] string name);
	[CanBeNull] string GetName(ushort id);
}

internal interface ChannelBase {
	int Capacity{ get; }
	TimeSpan Timeout{ get; }
	float Sensitivity{ get; }
	TimeSpan Interval{ get; }
	StyledLayer Stats{ get; }
	[NotNull] AudioBuffer Peers{ get; }
	void AddFilter(StreamKey key);
	TimingOptions Processor{ get; }
	bool Process(ArraySegment<float> samples);
	void Clear();
	void SetBitrate(int? bitrate);
}

/// <summary>
/// Unlike the Peers properties of AudioStats, AudioNode2 and ChannelBase, this Peers carries no
/// NotNull mark. Delay and IsEnabled are write-only.
/// </summary>
internal interface ItemView : IDisposable, AudioSink {
	AudioBuffer Peers{ get; }
	float Gain{ get; }
	TimeSpan Delay{ set; }
	void Start();
	int Priority{ get; }
	bool IsEnabled{ set; }
	void Attach(AudioSink sink);
	bool Detach(AudioSink sink);
	void Attach(Item item);
	bool Detach(Item item);
}

/// <summary>
/// Disabled is set explicitly to -1, so the remaining members count on from it: Low = 0, Moderate =
/// 1, High = 2 and VeryHigh = 3. This means default(ChannelMode) is Low, not Disabled.
/// </summary>
public enum ChannelMode {
	Disabled = -1,
	Low,
	Moderate,
	High,
	VeryHigh
}

internal interface ConnectionBase {
	uint Id{ get; }
	/// <summary>
	/// Port is optional, while Address is declared never null.
	/// </summary>
	ushort? Port{ get; }
	[NotNull] string Address{ get; }
}
