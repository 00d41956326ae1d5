/// <summary>
/// ChannelSource runs from Tiny = -1 to Large = 2, and DenoiseMode from LowSensitivity = 0 to
/// VeryHighSensitivity = 3.
/// </summary>
public enum ChannelSource
{
	Tiny = -1,
	Small,
	Medium,
	Large
}

public enum DenoiseMode
{
	LowSensitivity,
	MediumSensitivity,
	HighSensitivity,
	VeryHighSensitivity
}
