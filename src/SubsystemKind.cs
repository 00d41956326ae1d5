/// <summary>
/// Four values from Core = 0 through Playback = 3, with Core as the default.
/// </summary>
public enum SubsystemKind
{
	Core,
	Recording,
	Network,
	Playback
}
