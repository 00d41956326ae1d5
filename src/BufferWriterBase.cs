/*
 * A writer contract: Push takes a StreamKey, TryWrite reports through a bool, and Stream is marked
 * NotNull.
 */
using System;
using Dissonance;
using JetBrains.Annotations;

internal interface BufferWriterBase
{
	[NotNull]
	AudioBuffer Stream { get; }

	void Push(StreamKey key);

	bool TryWrite(ArraySegment<float> samples);

	void Reset();
}
