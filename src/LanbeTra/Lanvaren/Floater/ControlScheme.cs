/*
 * Names two Floater control schemes: Osmotic and Asteroidic.
 */
namespace LanbeTra.Lanvaren.Floater
{
	public enum ControlScheme		{Osmotic, Asteroidic}
}
