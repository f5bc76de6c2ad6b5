/*
 * Names eleven player slots P01 to P11, plus All for every player.
 */
namespace LanbeTra.ControlFreak
{
	public enum Player				{
		All, P01, P02, P03, P04, P05, P06, P07, P08, P09, P10, P11
	}
}
