namespace LanbeTra.Lanvaren.UI
{
	/// <summary>
	/// The level select's zoom, cast to int for the animator's "State".
	/// </summary>
	public enum ZoomState               {ZoomIn, ZoomOut, UnlockLevel, LockDenial, GoToLevel, Main}
}
