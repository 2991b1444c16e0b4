/*
 * Names the main menu's states, from MainMenu through LoadLevel.
 */
using UnityEngine;

enum MenuState
{
    MainMenu,
    LevelSelection,
    Options,
    Credits,
    HighScore,
    Intro,
    ToMainMenu,
    LoadLevel
}
