/// <summary>
/// Four states from None = 0 through Disconnected = 3, with None as the default.
/// </summary>
internal enum SessionInfo
{
	None,
	Negotiating,
	Connected,
	Disconnected
}
