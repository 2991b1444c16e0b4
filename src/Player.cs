/*
 * Drives the player character from gestures. On each unpaused frame it reads one action from
 * Gesture.GetAction, starts a jump or a timed punch, moves the jump arc, and offers the active
 * punch to GameLogic.EnemyInRange. Successful hits raise a counter that switches a thunder-up mode
 * on once it passes four. Damage resets that counter, drains shield before HP and calls
 * GameLogic.Lose at zero HP. The speed state picks which animation punches and jumps return to,
 * and PlayerPrefs counters feed achievements.
 */
using System;
using UnityEngine;

public enum GestureAction
{
    Nothing,
    Jump,
    PunchRight,
    PunchLeft,
    PunchUp,
    PunchDown,
    Invalid
}

public enum SpeedState
{
    Walk,
    Run,
    Rush
}

public class Player : MonoBehaviour
{
	/// <summary>
	/// Damage lowers this only when the shield is empty, and GameLogic.Lose is called whenever it
	/// is at or below zero after a hit.
	/// </summary>
	private int mHP = 4;
	/// <summary>
	/// Kept between 0 and mMaxShield by IncreaseShield and DecreaseShield.
	/// </summary>
	private int mShield;
	private int mMaxShield = 4;

	public GUIManager mGUI;

	private float mWalkAnimSpeed = 0.06f;
	private float mWalkPunchAnimSpeed = 0.05f;

	private int mWalkAnimY = 21;
	private int mWalkAnimLength = 10;

	private int mWalkPunchAnimY = 22;
	private int mWalkPunchAnimLength = 5;

	/// <summary>
	/// Overwritten with mRushAnimSpeed on reaching Rush, so every later run and run-punch return
	/// uses the rush speed.
	/// </summary>
	private float mRunAnimSpeed = 0.08f;
	private float mRunPunchAnimSpeed = 0.05f;

	private int mRunAnimY = 24;
	private int mRunAnimLength = 10;

	private int mRunPunchAnimY = 25;
	private int mRunPunchAnimLength = 5;

	private float mJumpAnimSpeed = 0.1f;

	private int mJumpAnimY = 27;
	private int mJumpAnimLength = 10;

	public float mJumpMove = 3f;
	
	public float mFallSpeed = 2f;
	/// <summary>
	/// Subtracted from the upward jump speed; it grows each airborne frame and is reset to zero by
	/// Jump.
	/// </summary>
	private float mDownMove;

	private bool mJump;

	private float mRushAnimSpeed = 0.05f;

	/// <summary>
	/// Direction of the punch in progress, or Nothing when none is, so at most one punch is in
	/// progress at a time.
	/// </summary>
	private GestureAction mPunch;
	private float mPunchTimer;
	private float mPunchDuration = 0.4f;

	private Transform mTransform;

	public SpriteAnimation mSpriteAnimation;

	public SpriteAnimation mThunderUpAnimation;

	public SpriteAnimation mShieldAnimation;

	public AudioClip[] mAttackSounds;
	public AudioClip[] mThunderAttackSounds;

	public AudioClip mThunderUpSound;
	public AudioClip mThunderDownSound;

	public AudioClip[] mVoiceAttack;
	public AudioClip[] mVoiceHit;

	public AudioClip mShieldHitSound;

	public AudioClip[] mVoiceJump;
	public AudioClip[] mVoiceSpeedUp;

	/// <summary>
	/// Static so other code can read it through ThunderUp; Start resets it because a static keeps
	/// its value between instances.
	/// </summary>
	private static bool mThunderUp;
	public static bool ThunderUp
	{
		get { return mThunderUp; }
	}

	/// <summary>
	/// Successful hits since the last Damage; above 4 turns thunder-up on, below 4 turns it off.
	/// </summary>
	private int mThunderUpCounter;

	/// <summary>
	/// Copies mJump at the start of each JumpUpdate, so it still reads true for one frame after
	/// landing.
	/// </summary>
	public static bool Jumping { get; private set; }

	/// <summary>
	/// Consecutive hits for which GameLogic.ReportKill returned true; any other successful hit
	/// resets it to 0.
	/// </summary>
	private int mPerfectsInRow;

	private SpeedState mSpeedState;

	/// <summary>
	/// Flipped on each punch so consecutive punches alternate between two animation Y values.
	/// </summary>
	private bool mLastPunch;

	// Use this for initialization
	private void Start ()
	{
		mTransform = transform;
		Jumping = false;
		mThunderUp = false;
		mThunderUpAnimation.Deactivate();
		mShieldAnimation.Deactivate();
		mShieldAnimation.mAnimationSpeed = 0.03f;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// While paused with SpriteAnimation.mAllIgnorePause set, only the jump keeps moving, so an
		// airborne player still comes down.
		if (GameLogic.IsPaused && SpriteAnimation.mAllIgnorePause)
		{
			JumpUpdate();
		}
		if (GameLogic.IsPaused)
			return;

		// A punch started by CheckAction is offered to the enemy in the same frame, and
		// ThunderUpUpdate then sees this frame's hits.
		CheckAction();
		PunchUpdate();
		JumpUpdate();
		ThunderUpUpdate();
	}

	/// <summary>
	/// Steps Walk to Run to Rush; once in Rush it stays there, but each call still restarts the run
	/// animation and plays a speed-up voice.
	/// </summary>
	public void NextSpeedState()
	{
		if (mSpeedState == SpeedState.Walk)
		{
			mSpeedState = SpeedState.Run;
		}
		else if (mSpeedState == SpeedState.Run)
		{
            // Rush keeps the run animation values and only changes its speed value, from 0.08 to
            // 0.05.
            mRunAnimSpeed = mRushAnimSpeed;
			mSpeedState = SpeedState.Rush;
		}

		if (mSpeedState != SpeedState.Walk)
		{
			mSpriteAnimation.RunAnimation(mRunAnimY, 0, mRunAnimLength,
				mRunAnimSpeed, mRunAnimY, 0, mRunAnimLength, mRunAnimSpeed);
		}

		// Random.Range with int arguments excludes the upper bound, so the index always falls
		// inside a non-empty array.
		audio.PlayOneShot(mVoiceSpeedUp[UnityEngine.Random.Range(0, mVoiceSpeedUp.Length)]);
	}

	private void CheckAction()
	{
		// Invalid has no case and is ignored just like Nothing.
		GestureAction action = Gesture.GetAction();

		switch (action)
		{
			case GestureAction.Nothing:
				break;
			case GestureAction.Jump:
				Jump();
				break;
			case GestureAction.PunchRight:
			case GestureAction.PunchLeft:
			case GestureAction.PunchUp:
			case GestureAction.PunchDown:
				Punch(action);
				break;
		}
	}

	private void Punch(GestureAction punch)
	{
		// A punch gesture made during an active punch is dropped, not queued.
		if (mPunch == GestureAction.Nothing)
		{
			mPunch = punch;
			mPunchTimer = mPunchDuration;

			if (mSpeedState == SpeedState.Walk)
			{
				// The Y is 22 or 23 depending on mLastPunch: when it is false, the Y is 22 + 1 =
				// 23, then the flag flips so the next punch uses 22.
				mSpriteAnimation.RunAnimation(mWalkPunchAnimY + (mLastPunch ? 0 : 1), 0, mWalkPunchAnimLength,
					mWalkPunchAnimSpeed, mWalkAnimY, 5, mWalkAnimLength, mWalkAnimSpeed);
			}
			else
			{
				// Run and Rush share the run-punch animation and return to the run animation at
				// its current speed.
				mSpriteAnimation.RunAnimation(mRunPunchAnimY + (mLastPunch ? 0 : 1), 0, mRunPunchAnimLength,
					mRunPunchAnimSpeed, mRunAnimY, 5, mRunAnimLength, mRunAnimSpeed);
			}

			mLastPunch = !mLastPunch;

			audio.PlayOneShot(mVoiceAttack[UnityEngine.Random.Range(0, mVoiceAttack.Length)]);
		}
	}

	private void PunchUpdate()
	{
		// Counts the 0.4 s window down by frame time, then clamps the timer at zero and clears the
		// punch.
		if (mPunchTimer > 0)
		{
			mPunchTimer -= Time.deltaTime;

			if (mPunchTimer <= 0)
			{
				mPunchTimer = 0;
				mPunch = GestureAction.Nothing;
			}
		}

		// The punch is offered to the enemy in range on every frame of the window, not only on the
		// frame it started.
		if (mPunch == GestureAction.Nothing || GameLogic.EnemyInRange == null) return;

		if (GameLogic.EnemyInRange.Punch(mPunch))
		{
			// A true ReportKill counts as a perfect punch. From the third perfect in a row,
			// achievement 7 is requested on every further perfect, and from the tenth, achievement
			// 11 is too.
			if (GameLogic.ReportKill())
			{
				GameLogic.BangPerfectPunch(mTransform.position.y);
				mPerfectsInRow++;

				if (mPerfectsInRow >= 3)
					AchievementSystem.RegisterAchievement(7);

				if (mPerfectsInRow >= 10)
					AchievementSystem.RegisterAchievement(11);

            }
			else if (mThunderUp)
			{
				GameLogic.BangPunch(mTransform.position.y);
				mPerfectsInRow = 0;
			}
			else
			{
				mPerfectsInRow = 0;
			}

			// Every successful hit, perfect or not, counts toward thunder-up.
			mThunderUpCounter++;

			if (!mThunderUp)
			{
				audio.PlayOneShot(mAttackSounds[UnityEngine.Random.Range(0, mAttackSounds.Length)]);
			}
			else
			{
				audio.PlayOneShot(mThunderAttackSounds[UnityEngine.Random.Range(0, mThunderAttackSounds.Length)], 1f);
			}
		}
	}

	private void Jump()
	{
		// A jump gesture made while already airborne is ignored.
		if (mJump)
		{
			return;
		}

		mDownMove = 0;
		mJump = true;

		if (mSpeedState == SpeedState.Walk)
		{
			mSpriteAnimation.RunAnimation(mJumpAnimY, 0, mJumpAnimLength,
				mJumpAnimSpeed, mWalkAnimY, 6, mWalkAnimLength, mWalkAnimSpeed);
		}
		else
		{
			mSpriteAnimation.RunAnimation(mJumpAnimY, 0, mJumpAnimLength,
				mJumpAnimSpeed, mRunAnimY, 6, mRunAnimLength, mRunAnimSpeed);
		}

		audio.PlayOneShot(mVoiceJump[UnityEngine.Random.Range(0, mVoiceJump.Length)]);
	}

	private void JumpUpdate()
	{
		Jumping = mJump;

		if (!mJump) return;

		// The vertical speed is mJumpMove minus mDownMove, and mDownMove grows by mJumpMove *
		// mFallSpeed per second. With the defaults 3 and 2, the speed drops from 3 to 0 at 0.5 s
		// and to -3 at 1 s, peaking near a height of 0.75.
		mTransform.position += Vector3.up * (mJumpMove - mDownMove) * Time.deltaTime;
		mDownMove += Time.deltaTime * mJumpMove * mFallSpeed;

		// Landing snaps y to exactly 0, so the arc treats y = 0 as the ground.
		if (mTransform.position.y <= 0)
		{
			mTransform.position =
				new Vector3(mTransform.position.x, 0, mTransform.position.z);

			mJump = false;
		}
	}

	private void ThunderUpUpdate()
	{
		// Exactly 4 keeps the current mode. After Damage sets the counter to 0, the next frame
		// switches thunder-up off.
		if (mThunderUp)
		{
			if (mThunderUpCounter < 4)
			{
				SetThunderUpGraphics(false);
				mThunderUp = false;
			}
		}

		if (mThunderUpCounter > 4)
		{
			if (!mThunderUp)
			{
				mThunderUp = true;
				SetThunderUpGraphics(true);

                // The lifetime ThunderUps count stops at 100, so achievement 8 is requested once,
                // on the activation that reaches 100.
                if (!PlayerPrefs.HasKey("ThunderUps"))
                    PlayerPrefs.SetInt("ThunderUps", 0);
                if (PlayerPrefs.GetInt("ThunderUps") < 100)
                {
                    PlayerPrefs.SetInt("ThunderUps", PlayerPrefs.GetInt("ThunderUps") + 1);
                    if (PlayerPrefs.GetInt("ThunderUps") >= 100)
                        AchievementSystem.RegisterAchievement(8);
                }
            }
		}
	}

    private void SetThunderUpGraphics(bool thunderUp)
	{
		if (thunderUp)
		{
			audio.PlayOneShot(mThunderUpSound, 1f);
            mThunderUpAnimation.Activate();
        }
		else
		{
			audio.PlayOneShot(mThunderDownSound, 1f);
            mThunderUpAnimation.Deactivate();
        }
	}

	public void IncreaseShield()
	{
        // Every call adds to the BatteryPickups total, up to 100, and requests achievement 9 on
        // reaching it, even when the shield is already full.
        if (!PlayerPrefs.HasKey("BatteryPickups"))
            PlayerPrefs.SetInt("BatteryPickups", 0);
        if (PlayerPrefs.GetInt("BatteryPickups") < 100)
        {
            PlayerPrefs.SetInt("BatteryPickups", PlayerPrefs.GetInt("BatteryPickups") + 1);
            if (PlayerPrefs.GetInt("BatteryPickups") >= 100)
                AchievementSystem.RegisterAchievement(9);
        }
        if (mShield >= mMaxShield) return;
		mShield++;
		SetShieldGraphics(true);
		mGUI.SetShield(mShield);

	    // The float cast avoids integer division; for example, 2 of 4 charges gives alpha 0.5.
	    mShieldAnimation.SetAlpha((float)mShield / mMaxShield);
	}

	private void DecreaseShield()
	{
		if (mShield <= 0) return;
		mShield--;
		// The shield graphic is hidden only when the last charge is gone.
		if (mShield <= 0)
		{
			SetShieldGraphics(false);
		}
		mGUI.SetShield(mShield);

        // Alpha follows shield strength, as in IncreaseShield.
        mShieldAnimation.SetAlpha((float)mShield / mMaxShield);
	}

	private void SetShieldGraphics(bool active)
	{
	    if (active)
	    {
	        mShieldAnimation.Activate();
	    }
	    else
	    {
	        mShieldAnimation.Deactivate();
	    }
	}


	/// <summary>
	/// The shield absorbs a hit before HP does, and both branches drop the thunder-up counter to 0.
	/// The GUI is updated after the lose check either way.
	/// </summary>
	public void Damage()
	{
		if (mShield > 0)
		{
			DecreaseShield();
			mThunderUpCounter = 0;
			audio.PlayOneShot(mShieldHitSound);
		}
		else
		{
			mHP--;
			mThunderUpCounter = 0;
			audio.PlayOneShot(mVoiceHit[UnityEngine.Random.Range(0, mVoiceHit.Length)]);
		}

		if (mHP <= 0) GameLogic.Lose();

		mGUI.SetHP(mHP);
	}
}
