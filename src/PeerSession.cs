/*
 * Two values, with Ok as the zero default and Error as 1.
 */
using Dissonance;
using JetBrains.Annotations;

public enum PeerSession
{
	Ok,
	Error
}
