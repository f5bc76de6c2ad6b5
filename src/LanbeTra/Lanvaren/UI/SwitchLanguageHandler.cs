namespace LanbeTra.Lanvaren.UI
{
	/// <summary>
	/// Resolves to LanbeTra.Lanvaren.UI.Language, not the LanbeTra.Language enum.
	/// </summary>
	public delegate void SwitchLanguageHandler(Language lang);
}
