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

		Assert.Equal(1, HighScore.CheckNewHighScore(700));

		Assert.Equal(new[] { 900, 700, 500, 300, 0 }, HighScore.GetScores());
		Assert.Equal(700, PlayerPrefs.GetInt("TBScore1"));
		Assert.Equal(300, PlayerPrefs.GetInt("TBScore3"));
	}
}
