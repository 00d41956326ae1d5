/*
 * A disposable audio contract: Settings is marked NotNull, Reset takes no arguments, and Process
 * fills a float segment and returns an int.
 */
using System;
using JetBrains.Annotations;

internal interface AudioClock : IDisposable
{
	[NotNull]
	AudioBuffer Settings { get; }

	void Reset();

	int Process(ProcessContext context, ArraySegment<float> output);
}
