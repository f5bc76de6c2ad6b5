/// <summary>
/// Names terrain fill modes and edge directions; direction None is 100.
/// </summary>
public enum Ferr2DT_FillMode
{
	Closed = 0,
	Skirt = 1,
	None = 2,
	InvertedClosed = 3,
	FillOnlyClosed = 4,
	FillOnlySkirt = 5
}

public enum Ferr2DT_TerrainDirection
{
	Top = 0,
	Left = 1,
	Right = 2,
	Bottom = 3,
	None = 100
}
