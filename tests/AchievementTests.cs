/*
 * Checks achievement and score reporting through the lines the game prints to the output. An
 * achievement registered right after the menu loads is expected to appear only after a frame has
 * run, and a repeat registration adds no line. High-score checks send a score only when it is new,
 * with achievements following a high enough one. On level 6, the no-hit achievement is expected
 * only after a run in which no heart was lost.
 */
using UnityEngine;
using Xunit;

public class AchievementTests : PlayTest
{
	[Fact]
	public void AchievementsWaitForALoggedInUserAndAreSentOnce()
	{
		Engine.LoadScene("MainMenu");
		AchievementSystem.RegisterAchievement(5);
		Assert.Equal("scene MainMenu\n", Output);

		// Four registrations after the frame give only two lines: the repeat of 5 adds none, and
		// 12 is marked taken in PlayerPrefs but not marked sent.
		Engine.Frame();
		AchievementSystem.RegisterAchievement(6);
		AchievementSystem.RegisterAchievement(5);
		AchievementSystem.RegisterAchievement(12);
		Assert.Equal("scene MainMenu\nopenfeint achievement 909122\nopenfeint achievement 909132\n", Output);
		Assert.Equal(1, PlayerPrefs.GetInt("12_taken"));
		Assert.Equal(0, PlayerPrefs.GetInt("12_sent"));
	}

	[Fact]
	public void ScoreThresholdsAreStrictAndTheScoreIsSentOnlyWhenItBeatsTheLast()
	{
		OpenFeintTest.Initiate();
		PlayerPrefs.SetInt("TBScore0", 25000);
		// 25000 sends the score alone, 50001 sends it with two achievement lines, and the repeated
		// check at 50001 sends nothing more.
		AchievementSystem.CheckHighscoreAchievements();
		PlayerPrefs.SetInt("TBScore0", 50001);
		AchievementSystem.CheckHighscoreAchievements();
		AchievementSystem.CheckHighscoreAchievements();
		Assert.Equal("openfeint score 695206 25000\nopenfeint score 695206 50001\nopenfeint achievement 909152\nopenfeint achievement 909162\n", Output);
	}

	[Fact]
	public void ClearingLevel06WithoutAHitEarnsItsAchievementAndAfterAHitDoesNot()
	{
		PlayWithoutGuides(6);
		// The heart at x 3.0 showing cell 0 means a hit landed, so the four speed increases that
		// follow must not print this achievement.
		WaitFor("sprite Heart(Clone) 3.0 6.0 0", 20);
		for (int stage = 0; stage < 4; stage++)
		{
			GameLogic.IncreaseMoveSpeed();
		}
		Assert.DoesNotContain("openfeint achievement 911892", Output);

		// Retry reloads the level with full hearts, and the same four increases without a hit now
		// print it.
		Tap("mMenu");
		Run("wait 0.1");
		Tap("mRetry");
		Run("wait 0.1");
		for (int stage = 0; stage < 4; stage++)
		{
			GameLogic.IncreaseMoveSpeed();
		}
		Assert.Contains("openfeint achievement 911892\n", Output);
	}
}
