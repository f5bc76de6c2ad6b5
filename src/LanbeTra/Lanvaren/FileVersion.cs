/*
 * Names two file format versions, v_01 and v_02.
 */
namespace LanbeTra.Lanvaren
{
	public enum FileVersion             {v_01, v_02}
}
