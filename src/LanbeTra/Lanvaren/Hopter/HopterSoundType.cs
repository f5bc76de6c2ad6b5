/*
 * Names three Hopter sound cues: bounce, fall and entering wind current.
 */
namespace LanbeTra.Lanvaren.Hopter
{
	public enum HopterSoundType     {bounce, fall, enterWindCurrent}
}
