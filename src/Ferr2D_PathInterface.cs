/*
 * Declares a path type that can rebuild itself, and three loop modes.
 */
using UnityEngine;

public interface Ferr2D_IPath
{
	void RecreatePath();
}

public enum Ferr2D_LoopMode
{
	Stop = 0,
	Loop = 1,
	Next = 2
}
