/*
 * Declares a callback told whether the level is being left.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
	public delegate void GuiInitializeEventHandler(bool leavingLevel);
}
