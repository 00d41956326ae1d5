/*
 * GetRemoteChannels puts its results into a caller-supplied list marked NotNull instead of
 * returning a new one.
 */
using System.Collections.Generic;
using Dissonance.Config;
using JetBrains.Annotations;

public interface IFrameSource
{
	void GetRemoteChannels([NotNull] List<ModuleReference> output);
}
