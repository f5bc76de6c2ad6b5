/*
 * Names three Floater sound cues: fart, bounce and entering water current.
 */
namespace LanbeTra.Lanvaren.Floater
{
	public enum FloaterSoundType    {fart, bounce, enterWaterCurrent}
}
