/*
 * None is -2, so Low is -1, Default 0, Medium 1 and High 2.
 */
using Dissonance;
using JetBrains.Annotations;

public enum ConnectionState
{
	None = -2,
	Low,
	Default,
	Medium,
	High
}
