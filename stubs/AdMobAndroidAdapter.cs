// Stand-in for the AdMob ads adapter: no ads are fetched or shown; it prints "ad shown",
// "ad hidden" or "ad cross promotion" when the requested state changes.
using UnityEngine;

public static class AdMobAndroidAdapter
{
	private static string mState = "ad hidden";

	public static void ShowAd()
	{
		SetState("ad shown");
	}

	public static void HideAd()
	{
		SetState("ad hidden");
	}

	public static void ShowCrossPromotion()
	{
		SetState("ad cross promotion");
	}

	private static void SetState(string state)
	{
		if (mState != state)
		{
			mState = state;
			Engine.Print(state);
		}
	}
}
