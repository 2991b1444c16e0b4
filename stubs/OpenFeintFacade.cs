// Stand-in for the facade of the OpenFeint sign-in, leaderboard and achievement service: no
// network. Init marks it initialized with a local user logged in; each request prints what was
// asked ("openfeint score 695206 1200", "openfeint achievement 909152", "openfeint dashboard").
using UnityEngine;

public class OpenFeintFacade
{
	private bool mInitialized;

	public void Init(string gameName, string consumerKey, string consumerSecret, string appId)
	{
		mInitialized = true;
	}

	public bool isInitialized()
	{
		return mInitialized;
	}

	public bool isUserLoggedIn()
	{
		return mInitialized;
	}

	public void SubmitScore(string leaderboardId, int score)
	{
		Engine.Print("openfeint score " + leaderboardId + " " + score);
	}

	public void SubmitAchievement(int achievementId)
	{
		Engine.Print("openfeint achievement " + achievementId);
	}

	public void OpenDashboard()
	{
		Engine.Print("openfeint dashboard");
	}
}
