using System;
using Dissonance.Datastructures;
using Dissonance.Threading;
using JetBrains.Annotations;

/// <summary>
/// Extends IDisposable, so owners should dispose implementations when done.
/// </summary>
internal interface AudioClock : IDisposable
{
	[NotNull]
	AudioBuffer Output { get; }

	void Reset();

	int Render(ProcessContext context, ArraySegment<float> output);
}
