namespace LanbeTra.Lanvaren.UI
{
	/// <summary>
	/// ESP is 3 here but 2 in LanbeTra.Language; there is no NONE member.
	/// </summary>
	public enum Language                {ENG, GER, FRA, ESP, ITA}
}
