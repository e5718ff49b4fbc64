/// <summary>
/// Four values, 0 to 3 in listed order; deactivate, at 0, is the default.
/// </summary>
public enum hitAction
{
	deactivate,
	spawnParticles,
	spin,
	thrown
}
