/*
 * Names five collectible kinds: standard, big and three end types.
 */
namespace LanbeTra.Lanvaren.UI
{
	public enum CollectableType             {Standard, Big, End1, End2, End3}
}
