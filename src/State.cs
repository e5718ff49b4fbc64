/// <summary>
/// Seven values, 0 to 6 in listed order; main, at 0, is the default.
/// </summary>
public enum State
{
	main,
	customize,
	weapon,
	paint,
	credits,
	wheels,
	highScore
}
