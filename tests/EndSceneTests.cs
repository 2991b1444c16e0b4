/*
 * Expects the credits to start at x 1600 and ignore a tap made during the first second, then slide
 * to x 0. A tap after that is expected to load the main menu, where the same tap presses nothing,
 * so the credits display stays closed.
 */
using UnityEngine;
using Xunit;

public class EndSceneTests : PlayTest
{
	[Fact]
	public void TheCreditsSlideInAndATapAfterTheWaitReturnsToTheMainMenuAndPressesNothingThere()
	{
		ToMainMenu();
		Engine.LoadScene("EndCredits");
		Run("tap 400 240", "wait 1");
		Assert.Equal("EndCredits", Application.loadedLevelName);
		Assert.True(Shows("texture 1600 0 800 480 mCredits"));

		WaitFor("texture 0 0 800 480 mCredits", 10);
		Run("tap 400 240");
		Assert.EndsWith("scene MainMenu\n", Output);
		Assert.True(Shows("button 320 222 160 96 mCredits"));
		Assert.False(Shows("texture 0 0 800 384 mCreditsDisplay"));
	}
}
