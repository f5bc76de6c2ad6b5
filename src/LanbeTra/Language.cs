namespace LanbeTra
{
	/// <summary>
	/// ESP is 2 here but 3 in LanbeTra.Lanvaren.UI.Language, so integer casts between them
	/// mismatch.
	/// </summary>
	public enum Language {ENG, GER, ESP, FRA, ITA, NONE}
}
