/*
 * Declares a callback taking a flag that says if a controller is connected.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
    public delegate void ControllerPlugHandler(bool isConnected);
}
