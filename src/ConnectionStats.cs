/// <summary>
/// Two outcomes, with Ok as the zero default and Error as 1.
/// </summary>
public enum ConnectionStats
{
	Ok,
	Error
}
