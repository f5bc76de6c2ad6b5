/*
 * Declares a callback that switches tutorials on or off.
 */
namespace LanbeTra.Lanvaren.UI
{
	public delegate void SwitchTutorialsHandler(bool on);
}
