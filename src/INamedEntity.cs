/// <summary>
/// A single read-write string Label for any type that carries a name.
/// </summary>
public interface INamedEntity
{
	string Label { get; set; }
}
