/*
 * Seeds the TBScore keys in PlayerPrefs and checks where HighScore.CheckNewHighScore places a
 * score among the five kept. It returns the 0-based rank, or -1 when the score is not placed; a
 * tie ranks below the existing score, and lower scores move down one key.
 */
using UnityEngine;
using Xunit;

public class HighScoreTests : GameTest
{
	[Fact]
	public void NewScoreIsPlacedAndLowerOnesShiftDownAndAreKept()
	{
		PlayerPrefs.SetInt("TBScore0", 900);
		PlayerPrefs.SetInt("TBScore1", 500);
		PlayerPrefs.SetInt("TBScore2", 300);
		OpenFeintTest.Initiate();

		// 700 falls between 900 and 500, so it takes rank 1, and 500 and 300 move down to keys 2
		// and 3.
		Assert.Equal(1, HighScore.CheckNewHighScore(700));

		Assert.Equal(new[] { 900, 700, 500, 300, 0 }, HighScore.GetScores());
		Assert.Equal(700, PlayerPrefs.GetInt("TBScore1"));
		Assert.Equal(300, PlayerPrefs.GetInt("TBScore3"));
	}

	[Fact]
	public void ATieGoesBelowAndAScoreUnderTheFifthIsNotPlaced()
	{
		for (int i = 0; i < 5; i++)
		{
			PlayerPrefs.SetInt("TBScore" + i, 500 - i * 100);
		}
		OpenFeintTest.Initiate();

		Assert.Equal(2, HighScore.CheckNewHighScore(400));
		Assert.Equal(-1, HighScore.CheckNewHighScore(150));
		Assert.Equal(new[] { 500, 400, 400, 300, 200 }, HighScore.GetScores());
	}
}
