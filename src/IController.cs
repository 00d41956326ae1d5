/*
 * An internal contract that exposes a single read-only float, Gain.
 */
using JetBrains.Annotations;

internal interface IController
{
	float Gain { get; }
}
