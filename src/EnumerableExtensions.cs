/*
 * A public static class that declares no members.
 */
using Dissonance;

public static class EnumerableExtensions
{
}
