/*
 * Names two Floater rotation models: a fixed anchor or spin wheel.
 */
namespace LanbeTra.Lanvaren.Floater
{
	public enum RotationModel		{FixedAnchor, SpinWheel}
}
