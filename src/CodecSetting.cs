
/// <summary>
/// Disabled is -1, so Low, Moderate and High take 0, 1 and 2.
/// </summary>
public enum CodecSetting
{
	Disabled = -1,
	Low,
	Moderate,
	High
}
