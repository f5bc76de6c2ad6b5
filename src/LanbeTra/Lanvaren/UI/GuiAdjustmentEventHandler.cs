/*
 * Declares a callback that receives the selected option as an int.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
	public delegate void GuiAdjustmentEventHandler(int selection);
}
