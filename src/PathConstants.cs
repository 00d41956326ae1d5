/// <summary>
/// Holds the plugin folder path and its Resources subfolder as compile-time constants.
/// </summary>
internal static class PathConstants
{
	internal const string DissonancePluginPath = "Packages/com.placeholder-software.dissonance/Plugins/Dissonance";

	internal const string DissonanceResourcesPath = "Packages/com.placeholder-software.dissonance/Plugins/Dissonance/Resources";
}

/// <summary>
/// Backed by a byte, so Identity is 0 and Opus is 1.
/// </summary>
public enum AudioCodec : byte
{
	Identity,
	Opus
}
