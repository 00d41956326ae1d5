/*
 * A reader contract with a sample rate and a NotNull Stream: Attach takes a StreamKey, and TryRead
 * fills a float segment and returns a bool.
 */
using System;
using Dissonance;
using Dissonance.Config;
using JetBrains.Annotations;

internal interface ChunkBase
{
	uint SampleRate { get; }

	[NotNull]
	AudioBuffer Stream { get; }

	void Attach(StreamKey key);

	bool TryRead(ArraySegment<float> buffer);

	void Reset();
}
