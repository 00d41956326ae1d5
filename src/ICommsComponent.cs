/// <summary>
/// A read-only contract grouping a server address string with transport, credential, timeout and
/// retry-policy objects.
/// </summary>
public interface ICommsComponent
{
	string ServerAddress { get; }

	SymbolTable Transport { get; }

	ValueFactory Credentials { get; }

	ValueLoader Timeouts { get; }

	ErrorCode RetryPolicy { get; }
}
