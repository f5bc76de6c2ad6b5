/*
 * Names four graphics quality levels in rising order, Low to ExtraHigh.
 */
namespace LanbeTra.GameKit
{
	public enum GraphicsQuality			{Low, Medium, High, ExtraHigh}
}
