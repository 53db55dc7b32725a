/*
 * Numbers the game's scenes with explicit values from 0 to 6.
 */
using UnityEngine;

public class ScenesType 
{
	public enum Scenes
	{
		PLAY = 0,
		STORE = 1,
		RANK = 2,
		CharacterSelect = 3,
		MainMenu = 4,
		Credits = 5,
        Tutorial = 6

	}
}
