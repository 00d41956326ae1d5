/// <summary>
/// Four modes numbered 0 to 3, with None as the zero default.
/// </summary>
public enum Command
{
	None,
	Host,
	Client,
	DedicatedServer
}
