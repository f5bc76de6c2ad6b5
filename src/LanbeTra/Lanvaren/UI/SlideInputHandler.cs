/*
 * Declares a parameterless callback raised for a slide input.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
    public delegate void SlideInputHandler();
}
