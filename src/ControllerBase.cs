
/// <summary>
/// Exposes a single read-only float, Volume, for implementers to report.
/// </summary>
internal interface ControllerBase
{
	float Volume { get; }
}
