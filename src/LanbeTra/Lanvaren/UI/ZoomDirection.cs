/*
 * Names the two zoom directions, in and out.
 */
namespace LanbeTra.Lanvaren.UI
{
	public enum ZoomDirection           {In, Out}
}
