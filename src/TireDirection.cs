/// <summary>
/// Three values, x 0, y 1 and z 2; x is the default.
/// </summary>
public enum TireDirection
{
	x,
	y,
	z
}
