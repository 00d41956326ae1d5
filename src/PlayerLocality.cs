/*
 * Unknown is 0, so an unset value is neither Local nor Remote.
 */
using Dissonance;

public enum PlayerLocality
{
	Unknown,
	Local,
	Remote
}
