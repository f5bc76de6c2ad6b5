/*
 * Declares objects that toggle a component, given a bool named _entering.
 */
namespace LanbeTra.Lanvaren
{
	public interface IToggableObject
	{
		void ToggleComponent(bool _entering);
	}
}
