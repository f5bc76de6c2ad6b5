/*
 * Declares a callback taking a flag for controller connection state.
 */
namespace LanbeTra.Lanvaren.UI
{
    public delegate void ControllerConnectHandler(bool connected);
}
