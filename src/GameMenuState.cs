/*
 * Names the states an in-game menu can be in, starting with Inactive.
 */
using UnityEngine;

enum GameMenuState
{
    Inactive,
    GameMenu,
    LevelCleared,
    LevelFailed,
	Comic,
	Guide,
    HighScore,
    NextLevel
}
