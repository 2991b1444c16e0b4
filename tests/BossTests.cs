/*
 * Plays boss levels 3 and 6 through the example's commands, and drives a boss directly through its
 * report methods to check where he stands. StartBossLevel kills the nine enemies before the boss
 * and returns the first Boss component. FightBoss then runs frames, returning each bomb with the
 * swipe its sprite cell shows and handing the boss to the test's punch delegate, until the
 * full-screen level-clear button is drawn.
 */
using System;
using UnityEngine;
using Xunit;

public class BossTests : PlayTest
{
	private Boss StartBossLevel(int level)
	{
		PlayWithoutGuides(level);
		for (int i = 0; i < 9; i++)
		{
			KillNext();
		}
		Run("wait 0.1");
		return Engine.Components<Boss>()[0];
	}

	/// <summary>
	/// Returns every bomb that comes in range, checking that its cell shows the swipe that returns
	/// it, and hands the boss to punch when he is the target; ends when the level is cleared.
	/// </summary>
	private void FightBoss(Boss boss, Action punch)
	{
		// Indexed by the bomb's sprite cell divided by 64: a cell of 128 gives index 2, so that
		// bomb must be returned with PunchLeft.
		string[] cells = { "PunchRight", "PunchUp", "PunchLeft", "PunchDown" };
		// 3600 frames is two minutes at the 30 frames per second that WaitFor counts.
		for (int frame = 0; frame < 3600 && !Shows("button 0 0 800 480 mLevelClear"); frame++)
		{
			Enemy target = GameLogic.EnemyInRange;
			if (target == boss)
			{
				punch();
			}
			else if (target != null && target.Position.x <= 2.4f)
			{
				// The bomb's screen line is found by its x printed to one decimal, and word 4 of
				// that line is its cell.
				string bomb = Screen.Find(delegate(string line) { return line.StartsWith("sprite Bomb(Clone) " + target.Position.x.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture)); });
				Assert.Equal(cells[(int)float.Parse(bomb.Split(' ')[4]) / 64], target.mKillAction.ToString());
				Swipe(target.mKillAction);
			}
			Engine.Frame();
		}
	}

	[Fact]
	public void ReturnedBombsPullTheBossInAndPunchesAtDistanceZeroFinishHim()
	{
		Boss boss = StartBossLevel(3);
		Assert.True(Shows("sound BossMusic"));
		// NaN marks that the boss has not yet been the target, so his x and HP are captured only
		// the first time he is.
		float firstX = float.NaN;
		FightBoss(boss, delegate
		{
			if (float.IsNaN(firstX))
			{
				firstX = boss.transform.position.x;
				Assert.Equal(3, boss.mHP);
			}
			Swipe(GestureAction.PunchUp);
		});
		Assert.InRange(firstX, 2.9f, 3.1f);
		Assert.Equal(0, boss.mHP);
		Assert.Contains("openfeint achievement 909122\n", Output);
	}

	[Fact]
	public void NekoManIsOnlyHurtWhileJumpingAndLevel06GoesOnToTheEndCredits()
	{
		Boss boss = StartBossLevel(6);
		bool triedOnTheGround = false;
		FightBoss(boss, delegate
		{
			int hp = boss.mHP;
			bool jumping = Player.Jumping;
			// Once one punch on the ground has left the HP unchanged, the player is made to jump
			// with a tap, and after that punches are swung only while jumping.
			if (!jumping && triedOnTheGround)
			{
				Run("tap 400 240");
				return;
			}
			Swipe(GestureAction.PunchRight);
			if (!jumping)
			{
				Assert.Equal(hp, boss.mHP);
				triedOnTheGround = true;
			}
		});
		Assert.True(triedOnTheGround);
		Assert.Equal(0, boss.mHP);
		Assert.Contains("openfeint achievement 909132\n", Output);
		Tap("mLevelClear");
		Run("wait 0.1");
		Assert.Equal("EndCredits", Application.loadedLevelName);
	}

	[Fact]
	public void ALandedBombPushesTheBossBackTwoCappedAndAReturnInTheGraceSecondChangesNothing()
	{
		PlayWithoutGuides(3);
		GameLogic.IncreaseMoveSpeed();
		GameLogic.IncreaseMoveSpeed();
		GameLogic.IncreaseMoveSpeed();
		Boss boss = Engine.Components<Boss>()[0];

		// Three distances of 10/3 from x = 3: the farthest is x = 13.
		boss.ReportBombHit();
		Run("wait 3");
		Assert.InRange(boss.transform.position.x, 12.9f, 13.1f);

		// Within the next half second, a punch and a returned bomb leave him at 13.
		boss.Punch(GestureAction.PunchRight);
		boss.ReportBombDeath();
		Run("wait 0.5");
		Assert.InRange(boss.transform.position.x, 12.9f, 13.1f);

		Run("wait 0.6");
		boss.ReportBombDeath();
		boss.ReportBombDeath();
		boss.ReportBombDeath();
		boss.ReportBombHit();
		Run("wait 1.5");
		// The expected x, about 9.67, is 13 less one distance of 10/3.
		Assert.InRange(boss.transform.position.x, 9.57f, 9.77f);
	}
}
