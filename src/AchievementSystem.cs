/*
 * Records unlocked achievements in PlayerPrefs under keys built from the achievement number,
 * "N_taken" and "N_sent", then asks OpenFeintTest to submit any that are still pending.
 * CheckHighscoreAchievements compares the stored top score with fixed thresholds to unlock
 * achievements 1 to 4, and GetAchievementID maps local numbers to service IDs.
 */
using UnityEngine;

public class AchievementSystem : MonoBehaviour
{
	public static void RegisterAchievement(int achievement)
	{
		// An achievement already marked sent (1) is left alone, so registering it again never
		// resets it to unsent.
		if(PlayerPrefs.HasKey(achievement + "_sent") == false || PlayerPrefs.GetInt(achievement + "_sent") == 0)
		{
			PlayerPrefs.SetInt(achievement + "_taken", 1);
			
			PlayerPrefs.SetInt(achievement + "_sent", 0);
		}
			
		OpenFeintTest.SendAchievements();
	}
	
	//Tasks #1, #2, #3 and #4
	public static void CheckHighscoreAchievements()
	{
		int score = PlayerPrefs.GetInt("TBScore0", 0);

		//Send Highscore to openfeint
		OpenFeintTest.SendHighscore(score);
		
		// The thresholds are strict and cumulative: a score of 60000 registers 1 and 2, and
		// exactly 50000 registers only 1.
		if(score > 25000)
			AchievementSystem.RegisterAchievement(1);
		
		if(score > 50000)
			AchievementSystem.RegisterAchievement(2);
		
		if(score > 75000)
			AchievementSystem.RegisterAchievement(3);
		
		if(score > 100000)
			AchievementSystem.RegisterAchievement(4);
	}
	
	public static int GetAchievementID(int i)
	{
		if(i == 1)
			return 909152;
		if(i == 2)
			return 909162;
		if(i == 3)
			return 909172;
		if(i == 4)
			return 909182;
		
		if(i == 5)
			return 909122;
		if(i == 6)
			return 909132;
		if(i == 7)
			return 909142;
				
		if(i == 8)
			return 911882;
		if(i == 9)
			return 911902;
		if(i == 10)
			return 911892;
		if(i == 11)
			return 911912;
		
		// Any number outside 1 to 11 yields 0, which SendAchievements skips.
		return 0;
	}
}
