/*
 * Exposes each Bandwidth member's underlying integer, such as 1103 for Wideband.
 */
using JetBrains.Annotations;
static class BandwidthExtensions
{
	static readonly Assertions Assert;
	public static int GetBandwidthValue(this OpusNative.Bandwidth bandwidth)
	{
		return (int)bandwidth;
	}
}
