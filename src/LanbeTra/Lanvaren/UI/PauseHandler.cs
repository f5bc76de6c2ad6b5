/*
 * Declares a callback whose flag says whether to pause the level.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
	public delegate void PauseHandler(bool pauseLevel);
}
