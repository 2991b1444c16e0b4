/*
 * Plays the endless level from the main menu with the guides off and no comic. The score label is
 * expected to read 100 after the first kill and 600 after the second. Once the player loses, 600
 * is marked as the new high score, sent as a score line, saved to TBScore0 and listed first by the
 * high-score screen.
 */
using UnityEngine;
using Xunit;

public class EndlessTests : PlayTest
{
	[Fact]
	public void KillsScoreOnScreenAndLosingMarksTheNewHighScoreThatTheMenuLists()
	{
		PlayerPrefs.SetInt("GuidesOn", 0);
		ToMainMenu();
		Tap("mPlayEndless");
		Run("wait 0.1");
		Assert.Equal("EndlessLevel", Application.loadedLevelName);
		Assert.False(Shows("texture 0 0 960 480 mComics0"));

		Enemy plain = WaitForTarget(1.6f);
		Swipe(plain.mKillAction);
		Assert.True(Shows("label 0 0 800 48 \"100\""));
		KillNext();
		Assert.True(Shows("label 0 0 800 48 \"600\""));

		WaitFor("label 0 0 800 68 \">>> 600 <<<\"", 60);
		Assert.True(Shows("label 0 68 800 68 \"0\""));
		Assert.Contains("openfeint score 695206 600\n", Output);
		Tap("mMainMenu");
		Run("wait 0.1");
		Tap("mHighScore");
		Assert.True(Shows("label 0 0 800 68 \"600\""));
		Assert.Equal(600, PlayerPrefs.GetInt("TBScore0"));
	}
}
