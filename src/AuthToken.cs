/// <summary>
/// Two values, Room = 0 and Player = 1, so Room is the default.
/// </summary>
public enum AuthToken
{
	Room,
	Player
}
