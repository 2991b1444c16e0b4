/*
 * Plays story levels and the endless level through taps, drags and waits, checking the screen
 * lines, the printed output and some fields of the game's components. Hearts reads the cell of
 * each heart sprite from left to right. Find looks up an active object by its name. PlayUntil
 * swings the kill swipe at any enemy within x 2.4 on each frame until its condition holds or its
 * frame budget runs out, with the budget counted at 30 frames per second as WaitFor does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests : PlayTest
{
	/// <summary>
	/// The heart cells from left to right: 192 health and shield, 128 health, 64 shield, 0 empty.
	/// </summary>
	private string Hearts()
	{
		List<string> hearts = Sprites("Heart");
		// Sorting whole lines orders the hearts by x, since the lines first differ at the x text;
		// this holds while every x has one digit before the point, as 0.0 to 3.0 do.
		hearts.Sort();
		return string.Join(" ", hearts.ConvertAll(delegate(string line) { return line.Split(' ')[4]; }));
	}

	private GameObject Find(string name)
	{
		return Engine.ActiveObjects.Find(delegate(GameObject go) { return go.name == name; });
	}

	/// <summary>
	/// Runs frames, punching every enemy that comes in range, until done.
	/// </summary>
	private void PlayUntil(Func<bool> done, float seconds)
	{
		for (int frame = 0; frame < seconds * 30 && !done(); frame++)
		{
			Enemy target = GameLogic.EnemyInRange;
			if (target != null && target.Position.x <= 2.4f)
			{
				Swipe(target.mKillAction);
			}
			Engine.Frame();
		}
		// Fails the test when the frame budget ran out before the condition held.
		Assert.True(done());
	}

	[Fact]
	public void TheComicPagesThroughThenEachGuideGoesOnItsOwnGestureThenTheWalkMusicPlays()
	{
		ToMainMenu();
		Tap("mPlayStory");
		Tap("Level1Open");
		Run("wait 0.1", "drag 700 240 100 240", "drag 700 240 100 240");
		Assert.True(Shows("sound ComicMusic"));
		// After two page drags the continue button is not yet drawn; the third drag brings it.
		Assert.False(Shows("button 640 0 160 96 mContinue"));
		Run("drag 700 240 100 240");
		Tap("mContinue");
		Run("wait 0.2");
		GuidePage[] guides = Engine.Components<GuidePage>().ToArray();
		Assert.True(guides[0].mActivated);
		Assert.True(Shows("texture 0 0 800 480 mBackground"));

		// The first guide stays up after a right swipe and is passed with the tap that follows.
		Swipe(GestureAction.PunchRight);
		Run("wait 1.2");
		Assert.True(guides[0].mActivated);
		Run("tap 400 240", "wait 1.2");
		// Each later guide is expected to be up, and to be passed by its own kill swipe.
		for (int i = 1; i < guides.Length; i++)
		{
			Assert.True(guides[i].mActivated);
			Swipe(guides[i].mKillAction);
			Run("wait 1.2");
			Assert.True(guides[i].mDeactivated);
		}
		// With the last guide gone, the background texture is no longer drawn, and the walk music
		// replaces the comic music.
		Run("wait 0.1");
		Assert.False(Shows("texture 0 0 800 480 mBackground"));
		Assert.True(Shows("sound WalkMusic"));
		Assert.False(Shows("sound ComicMusic"));
	}

	[Fact]
	public void ALevelWithoutGuidePagesGoesStraightToPlay()
	{
		Engine.LoadScene("EndlessLevel");
		// Deactivating every GuidePage before the first frame leaves a level with no guide, and
		// play is expected to start unpaused at once.
		foreach (GuidePage guide in Engine.Components<GuidePage>())
		{
			guide.gameObject.SetActiveRecursively(false);
		}
		Run("wait 0.2");
		Assert.False(GameLogic.IsPaused);
		Assert.True(Shows("sound WalkMusic"));
		Assert.True(Shows("button 600 0 200 96 mMenu"));
	}

	[Fact]
	public void AnEnemyKeepsWhereItIsActivatedAndHoversAboutThatHeight()
	{
		PlayWithoutGuides(1);
		Enemy ufo = EnemyManager.Local.AddGuideEnemy(2);
		Run("wait 0.1");
		Assert.InRange(ufo.Position.x, 1f, 2f);
		Assert.InRange(ufo.Position.y, 1.75f, 2.25f);

		// Reactivating with no position brings the enemy back near y 0, while passing (2, 2, 0)
		// puts it back near height 2.
		ufo.Deactivate();
		ufo.Activate();
		Run("wait 0.1");
		Assert.InRange(ufo.Position.y, -0.25f, 0.25f);
		ufo.Activate(true, new Vector3(2, 2, 0));
		Run("wait 0.1");
		Assert.InRange(ufo.Position.y, 1.75f, 2.25f);

		ufo.Deactivate();
		// Once the guide enemy is gone, the next enemy in range is expected at z -3.
		Assert.Equal(-3f, WaitForTarget(3).Position.z);
	}

	[Fact]
	public void ARightSwipeKillsTheEnemyInRangeAndAWrongOneDoesNot()
	{
		PlayWithoutGuides(1);
		Assert.True(Shows("sound WalkMusic"));
		Enemy first = WaitForTarget(2.4f);
		// The chosen swipe is PunchLeft when the kill action is PunchRight and PunchRight
		// otherwise, so it never matches the kill action.
		GestureAction wrong = first.mKillAction == GestureAction.PunchRight ? GestureAction.PunchLeft : GestureAction.PunchRight;
		Swipe(wrong);
		Assert.True(first.gameObject.active);
		Assert.Empty(Sprites("Explosion"));

		Run("wait 1");
		Enemy next = KillNext();
		// A kill is expected to leave the enemy inactive and to show exactly one Explosion and one
		// PerfectText sprite.
		Assert.False(next.gameObject.active);
		Assert.Single(Sprites("Explosion"));
		Assert.Single(Sprites("PerfectText"));
	}

	[Fact]
	public void KillsRaiseTheSpeedStageAndFiveLandedPunchesBringThunderUp()
	{
		PlayerPrefs.SetInt("ThunderUps", 99);
		PlayWithoutGuides(1);
		KillNext();
		KillNext();
		KillNext();
		// Three kills and a wait of 1.1 seconds are expected to switch the music from WalkMusic to
		// RunMusic, with no ThunderUp sprite yet.
		Run("wait 1.1");
		Assert.True(Shows("sound RunMusic 0.35"));
		Assert.False(Shows("sound WalkMusic"));
		Assert.Empty(Sprites("ThunderUp"));

		// The fourth and fifth kills bring one ThunderUp sprite and two achievement lines.
		KillNext();
		KillNext();
		Run("wait 0.1");
		Assert.Single(Sprites("ThunderUp"));
		Assert.Contains("openfeint achievement 909142\n", Output);
		Assert.Contains("openfeint achievement 911882\n", Output);
	}

	[Fact]
	public void AHitCostsAHeartAndABatteryCaughtJumpingAddsAShieldChargeThatTheNextHitTakes()
	{
		PlayerPrefs.SetInt("BatteryPickups", 99);
		PlayWithoutGuides(1);
		Assert.Equal("128 128 128 128", Hearts());
		Transform battery = Find("Battery(Clone)").transform;
		// Enemies are killed while the battery comes within x 2.8, and the tap then makes the
		// player jump to catch it.
		PlayUntil(delegate { return battery.position.x < 2.8f; }, 20);
		Run("tap 400 240", "wait 1");
		Assert.Equal("192 128 128 128", Hearts());
		Assert.Single(Sprites("Shield"));
		Assert.Contains("openfeint achievement 911902", Output);

		// The next hit takes the shield charge, so the 192 turns back to 128 and no heart is lost;
		// a later hit empties the heart at x 3.0.
		WaitFor("sprite Heart(Clone) 0.0 6.0 128", 20);
		Assert.Equal("128 128 128 128", Hearts());
		Assert.Empty(Sprites("Shield"));
		WaitFor("sprite Heart(Clone) 3.0 6.0 0", 20);
		Assert.Equal("128 128 128 0", Hearts());
	}

	[Fact]
	public void TheShieldShowsTheSameAlphaForThreeChargesAfterAPickupAsAfterAHit()
	{
		PlayWithoutGuides(1);
		Player player = Engine.Components<Player>()[0];
		LinkedSpriteManager sprites = Engine.Components<LinkedSpriteManager>()[0];
		// The shield's sprite is the active block whose client transform is the shield
		// animation's, and the colour of its vertex mv1 gives the alpha.
		Sprite shield = (Sprite)Array.Find(sprites.activeBlocks.ToArray(), delegate(object s) { return ((Sprite)s).clientTransform == player.mShieldAnimation.transform; });
		player.IncreaseShield();
		player.IncreaseShield();
		player.IncreaseShield();
		Run("wait 0.1");
		Assert.Equal(0.75f, sprites.mesh.colors[shield.mv1].a);

		// Four pickups less one hit leave three charges, so the alpha must match the three-pickup
		// case.
		player.IncreaseShield();
		player.Damage();
		Run("wait 0.1");
		Assert.Equal(0.75f, sprites.mesh.colors[shield.mv1].a);
	}

	[Fact]
	public void LosingEveryHeartFailsTheLevelAndRetryReloadsItWithoutTheComic()
	{
		PlayWithoutGuides(1);
		// No enemy is killed, so enemies pass until the heart at x 0.0 is empty, within 60
		// seconds.
		WaitFor("sprite Heart(Clone) 0.0 6.0 0", 60);
		Assert.True(Shows("sound LoseMusic"));
		WaitFor("button 300 192 200 96 mRetry", 5);
		Assert.Equal("0 0 0 0", Hearts());

		Tap("mRetry");
		Run("wait 0.1");
		// Retry reloads Level01, with the ad hidden line printed last; the comic is skipped and
		// play starts unpaused.
		Assert.EndsWith("scene Level01\nad hidden\n", Output);
		Assert.False(Shows("texture 0 0 960 480 mComics0"));
		Assert.True(Shows("sound WalkMusic"));
		Assert.False(GameLogic.IsPaused);
	}

	[Fact]
	public void ClearingALevelLoadsTheNextOneWhichStaysOpenInTheMenu()
	{
		PlayWithoutGuides(1);
		for (int i = 0; i < 9; i++)
		{
			KillNext();
		}
		WaitFor("button 0 0 800 480 mLevelClear", 10);
		Tap("mLevelClear");
		Run("wait 0.1");
		Assert.Contains("scene Level02\n", Output);
		Assert.Equal(2, PlayerPrefs.GetInt("LevelAvailble"));

		Run("drag 700 240 100 240", "drag 700 240 100 240", "drag 700 240 100 240");
		Tap("mContinue");
		Run("wait 0.1");
		Tap("mMenu");
		Tap("mMainMenu");
		Run("wait 0.1");
		Tap("mPlayStory");
		// Level buttons are 266 wide, so the second sits at x 266 and shows as open, while the
		// third, at 532, shows as locked.
		Assert.True(Shows("button 266 0 266 160 Level2Open"));
		Assert.True(Shows("button 532 0 266 160 Level3Locked"));
	}

	[Fact]
	public void TheMenuButtonOrKeyPausesBackOrEscapeResumesAndMainMenuPlaysTheMenuMusic()
	{
		PlayWithoutGuides(1);
		Tap("mMenu");
		Run("wait 0.1");
		Assert.True(GameLogic.IsPaused);
		Assert.True(Shows("button 300 192 200 96 mBack"));
		Tap("mBack");
		Assert.False(GameLogic.IsPaused);

		// The Menu key pauses like the menu button, and Escape resumes like Back.
		Run("key Menu", "wait 0.1");
		Assert.True(GameLogic.IsPaused);
		Run("key Escape");
		Assert.False(GameLogic.IsPaused);

		Run("key Menu", "wait 0.1");
		Tap("mMainMenu");
		Run("wait 0.1");
		Assert.True(Shows("button 20 20 360 96 mPlayStory"));
		Assert.True(Shows("sound mMenuMusic"));
	}

	[Fact]
	public void EverySpriteReachesTheManagerAnimatesAndIsPushedToTheMeshBeforeRendering()
	{
		PlayWithoutGuides(1);
		LinkedSpriteManager sprites = Engine.Components<LinkedSpriteManager>()[0];
		foreach (SpriteAnimation animation in Engine.Components<SpriteAnimation>())
		{
			Assert.Contains(sprites.activeBlocks.ToArray(), delegate(object s) { return ((Sprite)s).clientTransform == animation.transform; });
		}
		string player = Sprites("Player ")[0];
		Run("wait 0.2");
		// The player's sprite line is expected to differ after 0.2 seconds, and the text object's
		// value to be drawn.
		Assert.NotEqual(player, Sprites("Player ")[0]);
		Assert.True(Shows("text \"29.999998\""));
	}

	[Fact]
	public void ADepthPastItsFiftyFiveSpritesTakesNoMoreAndTheNextDepthKeepsItsOwn()
	{
		Engine.LoadScene("Level01");
		GameObject effect = Engine.Components<EffectManager>()[0].mAttackPrefabs[0];
		// Fifty-six copies of the first attack effect are made, one past fifty-five. One overflow
		// log line for depth 1 is expected, while every depth-2 animation still has its sprite.
		for (int i = 0; i < 56; i++)
		{
			UnityEngine.Object.Instantiate(effect);
		}
		Run("wait 0.1");
		LinkedSpriteManager sprites = Engine.Components<LinkedSpriteManager>()[0];
		foreach (SpriteAnimation animation in Engine.Components<SpriteAnimation>().FindAll(delegate(SpriteAnimation s) { return s.mDepth == 2; }))
		{
			Assert.Contains(sprites.activeBlocks.ToArray(), delegate(object s) { return ((Sprite)s).clientTransform == animation.transform; });
		}
		Assert.Contains("log SpriteAdder Error: Overflow in adding to depth: 1\n", Output);
	}

	[Fact]
	public void AOneShotAnimationHidesItsObjectAtTheEndAndAChainedOneGoesOnToTheNext()
	{
		PlayWithoutGuides(1);
		KillNext();
		Assert.Single(Sprites("Explosion"));
		Run("wait 1");
		Assert.Empty(Sprites("Explosion"));

		Run("tap 400 240");
		// The tap starts an animation whose sprite line ends in 1729, and 1.2 seconds later the
		// chained animation's line ends in 1345.
		Assert.EndsWith(" 1729", Sprites("Player ")[0]);
		Run("wait 1.2");
		Assert.EndsWith(" 1345", Sprites("Player ")[0]);
	}

	[Theory]
	[InlineData(1, "Road", 8)]
	[InlineData(0, "LowQualityBackground", 3)]
	public void TheLeadingBackgroundTileIsRecycledToTheFront(int highQuality, string tile, int count)
	{
		PlayerPrefs.SetInt("HighQuality", highQuality);
		PlayerPrefs.SetInt("ShowBackgrounds", highQuality);
		PlayWithoutGuides(1);
		// Over ten seconds the tile count stays fixed, and every tile's x (word 2 of its line)
		// stays between -30.5 and 46, so tiles that pass behind must be moved to the front rather
		// than added.
		for (int second = 0; second < 10; second++)
		{
			Run("wait 1");
			List<string> tiles = Sprites(tile);
			Assert.Equal(count, tiles.Count);
			Assert.All(tiles, delegate(string line) { Assert.InRange(float.Parse(line.Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture), -30.5f, 46f); });
		}
		// One Sky sprite is expected with high quality on, and none with it off.
		Assert.Equal(highQuality, Sprites("Sky").Count);
	}
}
