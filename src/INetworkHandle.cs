/// <summary>
/// Three states numbered 0 to 2, with Disconnected as the zero default.
/// </summary>
public enum INetworkHandle
{
	Disconnected,
	Degraded,
	Connected
}
