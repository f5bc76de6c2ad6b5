/*
 * Declares a callback taking a selection with its maximum, current and bonus counts.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
	public delegate void GuiCounterEventHandler(int selection, int maximum, int current, int bonus);
}
