/*
 * Holds one static OpenFeintFacade used to submit achievements and high scores, and draws a GUI
 * with buttons to initialise, open the dashboard and send fixed test values. AchievementSystem
 * queues achievements in PlayerPrefs; SendAchievements submits those marked taken but not sent,
 * then marks them sent. OnGUI detects the frame on which the user becomes logged in and flushes
 * the high score and queued achievements at that point.
 */
using UnityEngine;

public class OpenFeintTest : MonoBehaviour
{	
	private static OpenFeintFacade mOpenFeint;
	
	private bool mPrevLoggedIn;
	
	private void Awake()
	{
		// The facade is static and shared by every instance, and it is created only when none
		// exists yet.
		if(mOpenFeint == null)
			mOpenFeint = new OpenFeintFacade();
	}
	
	public static void SendAchievements()
	{
		if(mOpenFeint == null)
			return;
		// When not logged in, nothing is sent and PlayerPrefs stays unchanged, so queued entries
		// wait for a later call.
		if(mOpenFeint.isUserLoggedIn() == false)
			return;
		for(int i = 1; i <= 11; ++i)
		{
			// A missing "_sent" key reads as 0, so the achievement counts as unsent.
			if(PlayerPrefs.HasKey(i + "_taken") && PlayerPrefs.GetInt(i + "_taken") == 1 && PlayerPrefs.GetInt(i + "_sent") == 0)
			{
				int openfeintAchievementId = AchievementSystem.GetAchievementID(i);
				if(openfeintAchievementId == 0)
					continue;
					
				mOpenFeint.SubmitAchievement(openfeintAchievementId);
				// An achievement is marked sent only after its submit call.
				PlayerPrefs.SetInt(i + "_sent", 1);
			}
		}
	}
	
	public static void SendHighscore(int score)
	{
		if(PlayerPrefs.HasKey("last_highscore") == false)
			PlayerPrefs.SetInt("last_highscore", 0);
		
		// Only scores above the last submitted one are sent: with 30000 stored, a score of 25000
		// is skipped.
		if(score > PlayerPrefs.GetInt("last_highscore"))
		{			
			mOpenFeint.SubmitScore("695206", score);
			
			PlayerPrefs.SetInt("last_highscore", score);
		}
	}
	
	public static bool IsLoggedIn()
	{
		if (mOpenFeint == null)
			return false;
		return mOpenFeint.isUserLoggedIn();
	}
	
	public static	bool IsInitiated()
	{
		if(mOpenFeint == null)
			return false;
		return mOpenFeint.isInitialized();
	}
	
	public static void OpenDashboard()
	{
		if(mOpenFeint.isInitialized())
			mOpenFeint.OpenDashboard();
	}
	
	public static void Initiate()
	{
		if(mOpenFeint == null)
			mOpenFeint = new OpenFeintFacade();
		
		// Init is called only while the facade reports that it is not initialised.
		if (mOpenFeint.isInitialized()==false)	
		{
		string gameName = "Thunder BANG";
		string gameConsumerKey = "YOUR_CONSUMER_KEY";
		string gameConsumerSecret = "YOUR_CONSUMER_SECRET";
		string gameAppId = "YOUR_APP_ID";
		
		mOpenFeint.Init(gameName,
						gameConsumerKey,
						gameConsumerSecret,
						gameAppId);
		}
	}
	
	void OnGUI()
	{
		string gameName = "Thunder BANG";
		string gameConsumerKey = "YOUR_CONSUMER_KEY";
		string gameConsumerSecret = "YOUR_CONSUMER_SECRET";
		string gameAppId = "YOUR_APP_ID";

		string leaderboardId = "695206";
		int scoreToSubmit = 42;
		int achievementToSubmit = 1337;
	
		// The nested conditions show "Initialize OpenFeint" while the GUI is enabled; otherwise
		// they show a status based on the login and initialisation state.
		if(GUI.Button(new Rect(10, 10, 300, 80),!GUI.enabled?mOpenFeint.isUserLoggedIn()?"OpenFeint Initialized":!mOpenFeint.isInitialized()?"Error: Provide OpenFeint login data":"Initializing...":"Initialize OpenFeint"))
		{
			mOpenFeint.Init(gameName,
							gameConsumerKey,
							gameConsumerSecret,
							gameAppId);
		}
		
		// This runs only on the frame the login state changes from false to true.
		if(mOpenFeint.isUserLoggedIn() && mPrevLoggedIn == false)
		{
			
			AchievementSystem.CheckHighscoreAchievements();
			SendAchievements();
		}
		
		mPrevLoggedIn = mOpenFeint.isUserLoggedIn();
		
		if(GUI.Button(new Rect(10, 110, 300, 80),"Open OpenFeint Dashboard"))
		{
			mOpenFeint.OpenDashboard();
		}
		
	
		if(GUI.Button(new Rect(10, 210, 300, 80),"Submit score (" + scoreToSubmit + ") to " + leaderboardId))
		{
			mOpenFeint.SubmitScore(leaderboardId, scoreToSubmit);
		}
		
		if(GUI.Button(new Rect(10, 310, 300, 80), "Submit achievement (" + achievementToSubmit + ") to OpenFeint"))
		{
			mOpenFeint.SubmitAchievement(achievementToSubmit);
		}
	}
}
