namespace LanbeTra.FUtility
{
	// The game's utility namespace. Map_CommonController names it in a using and calls nothing
	// from it, so it holds nothing.
}
