/// <summary>
/// Which mini-game an event or component belongs to; Main (0) is the default for events raised
/// without a type.
/// </summary>
public enum GameType
{
	Main,
	Second,
	Third
}
