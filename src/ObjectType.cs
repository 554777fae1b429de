/// <summary>
/// The kinds of board block, numbered as the level files store them: the five colours, then the
/// power-up.
/// </summary>
public enum ObjectType
{
	Blue,
	Green,
	Red,
	Yellow,
	Purple,
	PowerUp
}
