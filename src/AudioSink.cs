/*
 * A public contract with a single parameterless Reset method.
 */
using Dissonance;
using JetBrains.Annotations;

public interface AudioSink
{
	void Reset();
}
