// highway comes first: it is the type a level starts with.
public enum LevelPartTipe
{
	highway,
	tunnel,
	sewer
}
