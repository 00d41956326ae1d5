
/// <summary>
/// Three scopes, Room = 0, Player = 1 and Self = 2, with Room as the default.
/// </summary>
public enum SpeakerScope
{
	Room,
	Player,
	Self
}
