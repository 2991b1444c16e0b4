/*
 * Tests drive the main menu scene through the PlayTest harness: they load the scene, run scripted
 * commands such as wait, tap and key, then check the recorded GUI calls through Shows, the Output
 * log, PlayerPrefs and engine flags. Most tests reach the menu through ToMainMenu first, because
 * the menu buttons exist only after the intro.
 */
using UnityEngine;
using Xunit;

public class MenuTests : PlayTest
{
	[Fact]
	public void IntroTapFadesToTheMainMenuWhoseButtonsWork()
	{
		Engine.LoadScene("MainMenu");
		Run("wait 1");
		// After one second only the full-screen intro label is drawn; the tap starts a fade, and
		// three seconds later every menu button is drawn.
		Assert.True(Shows("label 0 0 800 480 mLannelia"));

		Run("tap 400 240", "wait 3");
		foreach (string button in new[] { "mPlayStory", "mPlayEndless", "mOptions", "mHighScore", "mCredits", "mSoundOn", "mOFButton", "mQuit" })
		{
			Assert.Contains(Engine.GUICalls, call => call.StartsWith("button ") && call.EndsWith(" " + button));
		}
		Tap("\"\"");
		Tap("mOFButton");
		// The button logs the link opening and the dashboard call together, in that order.
		Assert.Contains("url http://www.studio.example\nopenfeint dashboard\n", Output);

		Tap("mQuit");
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void EscapeInTheMainMenuQuits()
	{
		ToMainMenu();
		Run("key Escape");
		// EndsWith proves quitting is the last logged step, after the promotion entry.
		Assert.EndsWith("promotion\nquit\n", Output);
	}

	[Fact]
	public void OnlyOpenLevelsLoadAndBackReturns()
	{
		ToMainMenu();
		Tap("mPlayStory");
		Assert.True(Shows("button 0 0 266 160 Level1Open"));
		Assert.True(Shows("button 266 0 266 160 Level2Locked"));

		Tap("Level2Locked");
		Run("wait 1");
		// A locked level loads nothing, so the scene is still MainMenu after the wait.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Run("key Escape");
		Assert.True(Shows("button 20 20 360 96 mPlayStory"));

		Tap("mPlayStory");
		Tap("Level1Open");
		Assert.True(Shows("label 0 0 800 480 \"Loading...\""));
		Run("wait 0.1");
		// The loading label comes first, and the scene change and hidden ad are logged only after
		// 0.1 seconds.
		Assert.EndsWith("scene Level01\nad hidden\n", Output);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelAvailble"));
	}

	[Fact]
	public void OptionsLandInPrefsAndTheSoundToggleMutesTheListener()
	{
		ToMainMenu();
		Tap("mOptions");
		Tap("mHighQuality");
		Tap("mGuidesOn");
		Assert.True(Shows("button 0 144 800 96 mLowQuality"));
		Assert.True(Shows("button 0 240 800 96 mGuidesOff"));
		// Each toggle starts on, so one tap stores 0 and swaps its caption; turning quality off
		// also clears ShowBackgrounds.
		Assert.Equal(0, PlayerPrefs.GetInt("HighQuality"));
		Assert.False(Options.ShowBackgrounds);
		Assert.Equal(0, PlayerPrefs.GetInt("GuidesOn"));

		Tap("mMainMenu");
		Tap("mSoundOn");
		Run("wait 0.1");
		Assert.True(Shows("sound paused"));
		// The mute shows after a 0.1-second wait, with listener volume at 0.
		Assert.Equal(0, AudioListener.volume);
		Tap("mSoundOff");
		Run("wait 0.1");
		Assert.False(Shows("sound paused"));
	}

	[Fact]
	public void OptionsMissingKeysDefaultOn()
	{
		Assert.True(Options.HighQuality && Options.ShowBackgrounds && Options.GuidesOn && Options.SoundOn);
		// With no saved keys every option reads true and is written back as 1, listed in key
		// order.
		Assert.Equal("[GuidesOn, 1] [HighQuality, 1] [ShowBackgrounds, 1] [SoundOn, 1]", string.Join(" ", Engine.Prefs));
	}

	[Fact]
	public void HighScoreListsTheSavedScoresAndChecksTheirAchievementsAndCreditsShow()
	{
		PlayerPrefs.SetInt("TBScore0", 30000);
		PlayerPrefs.SetInt("TBScore1", 1200);
		ToMainMenu();
		Tap("mHighScore");
		Assert.True(Shows("label 0 0 800 68 \"30000\""));
		Assert.True(Shows("label 0 68 800 68 \"1200\""));
		// Rows are 68 pixels tall, so y 272 is the fifth row, an unsaved slot showing 0.
		Assert.True(Shows("label 0 272 800 68 \"0\""));
		Assert.Contains("openfeint score 695206 30000\nopenfeint achievement 909152\n", Output);

		Tap("mMainMenu");
		Tap("mCredits");
		Assert.True(Shows("texture 0 0 800 384 mCreditsDisplay"));
	}

	[Fact]
	public void OpenFeintTestPanelIsHiddenAtStartAndRunsWhenShown()
	{
		ToMainMenu();
		// The test panel starts inactive, so none of its buttons are drawn until the first
		// MenuManager's panel is activated and a frame passes.
		Assert.DoesNotContain(Engine.GUICalls, call => call.Contains("OpenFeint"));

		Engine.Components<MenuManager>()[0].mOpenFeint.SetActiveRecursively(true);
		Run("wait 0.1");
		Assert.True(Shows("button 10 10 300 80 \"Initialize OpenFeint\""));
		Tap("\"Submit score (42) to 695206\"");
		Assert.EndsWith("openfeint score 695206 42\n", Output);
		Tap("\"Submit achievement (1337) to OpenFeint\"");
		Assert.Contains("openfeint achievement 1337\n", Output);
	}
}
