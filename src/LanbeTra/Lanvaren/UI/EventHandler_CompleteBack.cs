/*
 * Back button on the game-complete screen that clears the completed-game flag and always leads to
 * the credits menu.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace LanbeTra.Lanvaren.UI
{
	public class EventHandler_CompleteBack : EventHandler_MenuCall
	{
		internal bool blocked = false;
		
		public override void OnPointerUp(PointerEventData p) 
		{
			if (registerInput && Input.touchCount < 2) {
				if(!blocked) {
					calledMenu = CalledMenu.Credits;
					LevelManager.JustCompletedGame = false;
					
					base.OnPointerUp(p);
				}
			}
		}
	}
}
