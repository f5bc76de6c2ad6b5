/*
 * Names eighteen interface sound cues, from level and menu sounds to star ratings and
 * collectibles, with none last.
 */
namespace LanbeTra.Lanvaren
{
	public enum AudioClipsGUI
	{
		nextLevel,
		changeBundle,
		buttonConfirm,
		buttonBack,
		pauseGame_Activate,
		startLevel,
		denialSound,
		star_Rating_1,
		star_Rating_2,
		star_Rating_3,
		cashRegister,
		applause,
		button_Click,
		end_Applause,
		levelEnd_Collectible_Small,
		levelEnd_Collectible_Medium,
		levelEnd_Collectible_Big,
		none
	}
}
