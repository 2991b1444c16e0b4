/*
 * Runs one level of a side-scrolling punch game as a scene singleton. Awake stores the instance in
 * a static field that every static member reads, so those members need Awake to have run first.
 * Enemies and the boss call CheckInRange, CheckAttack and ReportKill, and kills advance a speed
 * stage; stepping past the last stage wins the level unless in endless mode. Each frame Update
 * drives the battery pickup, the screen flash and the win or lose walk-off, and LateUpdate applies
 * camera shake. Sprites reported before the sprite adder is ready are buffered statically and
 * flushed in Awake.
 */
using UnityEngine;

public class GameLogic : MonoBehaviour
{
    public Player mPlayer;
    public SpriteManager mSpriteManager;
    public Material mHQ;
    public Material mLQ;
    public BackgroundManager mBackgroundManager;
    public EnemyManager mEnemyManager;
    public EffectManager mEffectManager;
    public MusicManager mMusicManager;
    public GameMenuManager mMenuManager;
    public GameObject mBossPrefab;
    public GameObject mLoadingScreen;
    public GameObject mBatteryPrefab;
    public AudioClip mBatteryPickup;
    public Vector2 mBatterySpawnRate;
    public AudioClip mLoseMusic;

    public string mNextLevelName = string.Empty;

    public bool mEndless = false;

    /// <summary>
    /// Indexed by the speed stage. mKillsToSpeedUp and mSpawnRates are read with the same index, so
    /// both need at least as many entries as mMoveSpeeds.
    /// </summary>
    public float[] mMoveSpeeds;
    public int[] mKillsToSpeedUp;
    /// <summary>
    /// When mBoss exists, a stage whose minimum is zero is the boss stage, as IncreaseMoveSpeed
    /// checks.
    /// </summary>
    public Vector2[] mSpawnRates;  //x = min, y = max

    public float mPunchRange = 3.0f;
    public float mEnemyRange = 1.0f;
    public float mGestureSensitivityHor = 5.0f;
    public float mGestureSensitivityVer = 5.0f;

    public float mCameraShakeTime = 1.0f;
    public float mCameraShakeStrength = 0.5f;

    public float mScreenFlashTime = 0.5f;

    private float mMoveSpeed;
    /// <summary>
    /// Battery parking and the win walk-off use this point at x 25; objects that pass mRemoveX at x
    /// -10 are taken off.
    /// </summary>
    private Vector3 mSpawnPoint = Vector3.right * 25.0f;
    private float mRemoveX = -10.0f;

    private int mCurrentSpeedIndex;
    /// <summary>
    /// The nearest enemy inside punch range, chosen by CheckInRange or set to the boss by
    /// SetBossPunchable. LateUpdate clears it once it is disabled or leaves range.
    /// </summary>
    private Enemy mEnemyInRange;
    private int mKills;
    private bool mSpritesAdded;
    private float mCameraShakeTimer;
    private Vector3 mCameraStartPos;
    private Transform mCamera;
    private Boss mBoss;
    private bool mBossSpawned;
    /// <summary>
    /// Collects sprites until the first Update, which hands them all to mSpriteManager once and
    /// then nulls this; after that, AddSprite falls back to the static buffer.
    /// </summary>
    private SpriteAdder mSpriteAdder = new SpriteAdder();
    private SpriteAnimation mBattery;
    private bool mBatteryIsSpawned;
    private float mBatterySpawn;
    private int mTotalKills;
    private float mScreenFlashTimer;
    /// <summary>
    /// At most one of mWin and mLose becomes true, because Win and Lose each check both before
    /// setting either.
    /// </summary>
    private bool mWin;
    private bool mLose;
    /// <summary>
    /// Set by any landed enemy attack; only a clear of Level06 with no hit earns achievement 10.
    /// </summary>
    private bool mBeenHit;

	/// <summary>
	/// Static, so it survives the scene load done by RetryLevel; Awake reads it to skip the comic
	/// and then clears it.
	/// </summary>
	static private bool mIsRetry = false;

    private static GameLogic mGameLogic;

    public static Vector3 SpawnPoint
    {
        get
        {
            return mGameLogic.mSpawnPoint;
        }
    }
    public static float MoveSpeed
    {
        get
        {
            return mGameLogic.mMoveSpeed;
        }
    }
    public static float RemoveX
    {
        get
        {
            return mGameLogic.mRemoveX;
        }
    }
    public static Enemy EnemyInRange
    {
        get
        {
            return mGameLogic.mEnemyInRange;
        }
    }
	public static bool IsPaused{ get; set; }
	public static bool IsComic{ get; set; }
	public static bool IsRetry{ 
		get{
			return mIsRetry;
		}
		set{
			mIsRetry = value;
		}
	}

    public static float SpawnRate
    {
        get
        {
            return GetSpawnRate();
        }
    }

    void Awake()
    {
        AdMobAndroidAdapter.HideAd();
        mBeenHit = false;

        SpriteAnimation.mAllIgnorePause = false;
        mSpriteManager.material = Options.HighQuality ? mHQ : mLQ;

        // Replaces the prefab reference with a scene instance at the camera's x and y with z -4.
        // It serves both as the loading screen and as the white screen flash.
        mLoadingScreen = Instantiate(mLoadingScreen, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -4.0f), Quaternion.Euler(new Vector3(90.0f, 180.0f, 0.0f))) as GameObject;
        mLoadingScreen.SetActiveRecursively(false);

        if (!PlayerPrefs.HasKey("LevelAvailble"))
        {
            PlayerPrefs.SetInt("LevelAvailble", 1);
        }
        // Takes the level number from the last character of the scene name, so Level06 gives 6. A
        // name ending in a non-digit gives -1, which never raises the stored value.
        int currentLevel = (int)char.GetNumericValue(Application.loadedLevelName[Application.loadedLevelName.Length - 1]);
        if(PlayerPrefs.GetInt("LevelAvailble") < currentLevel)
        {
            PlayerPrefs.SetInt("LevelAvailble", currentLevel);
        }

        // Set before the buffered sprites are flushed below, because AddSprite only passes sprites
        // to the adder once this instance and its adder exist.
        mGameLogic = this;

        mMoveSpeed = mMoveSpeeds[mCurrentSpeedIndex];

        Gesture.Initialize(mGestureSensitivityHor, mGestureSensitivityVer);

        IsPaused = false;

		// A retry skips the comic, and endless mode never shows it.
		IsComic = !IsRetry;

        if (mEndless)
        {
            IsComic = false;
        }

        for (int i = 0; i < mTempStorage.Length; i++)
        {
            if (mTempStorage[i] != null)
            {
                AddSprite(mTempStorage[i]);
                mTempStorage[i] = null;
            }
        }
        // Restarts the buffer so sprites reported later fill it from slot 0.
        mNextTempStorage = 0;

        // Shake offsets are applied around this position, and it is restored when the shake ends.
        mCameraStartPos = Camera.main.transform.position;

        mCamera = Camera.main.transform;

        if (mBossPrefab != null)
        {
            // The boss is created once at x 20 and kept deactivated until IncreaseMoveSpeed
            // reaches a stage with a zero minimum spawn rate.
            mBoss = (Instantiate(mBossPrefab, new Vector3(20.0f, 1.0f, 0.0f), Quaternion.identity) as GameObject).GetComponent<Boss>();
            mBoss.SetEffectManager(mEffectManager);
            mBoss.Deactivate();
        }

        // The battery object is reused: it waits 3 units above the spawn point and moves only
        // while mBatteryIsSpawned is set.
        mBattery = (Instantiate(mBatteryPrefab, SpawnPoint + Vector3.up * 3.0f, Quaternion.identity) as GameObject).GetComponent<SpriteAnimation>();
        mBatterySpawn = Random.Range(mBatterySpawnRate.x, mBatterySpawnRate.y);

		IsRetry = false;
    }

    void Update()
    {
        // Runs on the first frame only, so every sprite added before the first Update reaches the
        // sprite manager in one transfer.
        if (!mGameLogic.mSpritesAdded)
        {
            mGameLogic.mSpritesAdded = true;

            mGameLogic.mSpriteAdder.TransferAll(mGameLogic.mSpriteManager);

            mGameLogic.mSpriteAdder = null;
        }

        BatteryUpdate();

        ScreenFlashUpdate();

        if (mWin)
        {
            WinUpdate();
        }
        if (mLose)
        {
            LoseUpdate();
        }
    }

    void LateUpdate()
    {
        if (mEnemyInRange != null)
        {
            // Drops a target that is disabled or outside 0 to mPunchRange, so punches do not aim
            // at a dead or passed enemy.
            if (!mEnemyInRange.enabled || !IsInPunchRange(mEnemyInRange.Position.x))
            {
                mEnemyInRange = null;
            }
        }
        if(mCameraShakeTimer > 0.0f)
        {
            mCameraShakeTimer -= Time.deltaTime;
            // Each frame picks a fresh random offset on x and y within plus or minus the strength.
            // With strength 0.5 the camera lands anywhere in a 1 by 1 square around its start.
            Camera.main.transform.position = mCameraStartPos + new Vector3(Random.Range(-mCameraShakeStrength, mCameraShakeStrength), Random.Range(-mCameraShakeStrength, mCameraShakeStrength), 0.0f);

            if(mCameraShakeTimer <= 0.0f)
            {
                // Restores the exact start position so no offset is left over.
                mCamera.position = mCameraStartPos;
            }
        }
    }

    private void BatteryUpdate()
    {
        if (IsPaused)
        {
            // While paused, both the countdown and the battery movement stop.
            return;
        }
        
        mBatterySpawn -= Time.deltaTime;
        // The countdown keeps running while a battery is already out. Reaching zero then only
        // restarts the countdown and leaves the current battery moving.
        if (mBatterySpawn <= 0.0f)
        {
            mBatterySpawn = Random.Range(mBatterySpawnRate.x, mBatterySpawnRate.y);

            SpawnBattery();
        }

        if (mBatteryIsSpawned)
        {
            // Example: at MoveSpeed 10, the battery starts at x 25 and reaches x 3 (the default
            // mPunchRange) after 2.2 seconds.
            mBattery.transform.position += Vector3.left * MoveSpeed * Time.deltaTime;

            if (mBattery.transform.position.x < mPunchRange)
            {
                // Pickup needs the player to be jumping while the battery is between x -1 and
                // mPunchRange.
                if (mBattery.transform.position.x > -1.0f && Player.Jumping)
                {
                    mBatteryIsSpawned = false;

                    mGameLogic.mPlayer.IncreaseShield();

                    mBattery.transform.position = SpawnPoint + Vector3.up * 3.0f;

                    audio.PlayOneShot(mBatteryPickup, 0.5f);

                    if (mEndless)
                    {
                        // In endless mode a battery scores 500.
                        mGameLogic.mMenuManager.IncreaseKill(500);
                    }
                }
            }

            if (mBattery.transform.position.x < RemoveX)
            {
                // A missed battery is parked again once it passes RemoveX.
                mBatteryIsSpawned = false;

                mBattery.transform.position = SpawnPoint + Vector3.up * 3.0f;
            }
        }
    }
    private void SpawnBattery()
    {
        mBatteryIsSpawned = true;
    }

    private void ScreenFlashUpdate()
    {
        // While paused the flash freezes, except after the boss has appeared, so the flash started
        // by Win still fades during the win pause.
        if (IsPaused && !mGameLogic.mBossSpawned)
        {
            return;
        }

        mScreenFlashTimer -= Time.deltaTime;
        if (mScreenFlashTimer > 0.0f)
        {
            mLoadingScreen.SetActiveRecursively(true);
        }
        else
        {
            mLoadingScreen.SetActiveRecursively(false);
            return;
        }
        // Alpha follows the remaining time clamped to 0..1. A 0.5 second flash therefore starts at
        // half opacity and fades linearly to zero.
        mLoadingScreen.renderer.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp(mScreenFlashTimer, 0.0f, 1.0f)));
    }

    /// <summary>
    /// Moves to the next speed stage and clears all enemies. Example with three speeds: index 0 to
    /// 1 switches to run music, 1 to 2 may start the boss, and 2 to 3 is past the end. At that
    /// point the level is won (in endless mode play stays at the last speed), and the index steps
    /// back to 2 so every array read stays in range.
    /// </summary>
    public static void IncreaseMoveSpeed()
    {
        mGameLogic.mPlayer.NextSpeedState();
        mGameLogic.mCurrentSpeedIndex++;
        mGameLogic.mEnemyManager.DeactivateAll();

        if (mGameLogic.mCurrentSpeedIndex >= mGameLogic.mMoveSpeeds.Length)
        {
            if (!mGameLogic.mEndless)
            {
                Win();
            }
            mGameLogic.mCurrentSpeedIndex--;
        }
        else
        {
            if (mGameLogic.mBoss != null && mGameLogic.mSpawnRates[mGameLogic.mCurrentSpeedIndex].x == 0.0f)
            {
                mGameLogic.mBossSpawned = true;
                mGameLogic.mBoss.Activate();
                mGameLogic.mMusicManager.ToBoss();
            }

            mGameLogic.mMoveSpeed = mGameLogic.mMoveSpeeds[mGameLogic.mCurrentSpeedIndex];
            // A flash marks each speed-up.
            mGameLogic.mScreenFlashTimer = mGameLogic.mScreenFlashTime;

            if (mGameLogic.mCurrentSpeedIndex == 1)
            {
                mGameLogic.mMusicManager.ToRun();
            }
        }
    }

    private static void Win()
    {
        // Only the first call of Win or Lose changes state.
        if (!mGameLogic.mWin && !mGameLogic.mLose)
        {
            mGameLogic.mWin = true;

            SpriteAnimation.mAllIgnorePause = true;
            IsPaused = true;

            mGameLogic.mEnemyManager.DeactivateAll();

            if (!mGameLogic.mBeenHit && Application.loadedLevelName == "Level06")
            {
                AchievementSystem.RegisterAchievement(10);
            }
        }

        // This is outside the guard, so each call during the boss fight flashes and shakes again.
        if(mGameLogic.mBossSpawned)
        {
            mGameLogic.mScreenFlashTimer = mGameLogic.mScreenFlashTime;

            CameraShake();
        }
    }

	private bool mFinalDone;

    /// <summary>
    /// Walks the player right at the current speed and reports the clear once the player passes the
    /// spawn point. mFinalDone is shared with LoseUpdate.
    /// </summary>
    private void WinUpdate()
    {
        if (mGameLogic.mPlayer.transform.position.x > SpawnPoint.x && !mFinalDone)
        {
            mGameLogic.mMenuManager.LevelCleared();
			mFinalDone = true;
        }
        else
        {
            mGameLogic.mPlayer.transform.position += Vector3.right * Time.deltaTime * MoveSpeed;
        }
    }

    public static void Lose()
    {
        if (!mGameLogic.mWin && !mGameLogic.mLose)
        {
            mGameLogic.mLose = true;

            mGameLogic.mMusicManager.Lose();
        }
    }

    /// <summary>
    /// Slides the player left; past RemoveX the failure is reported once, and in endless mode the
    /// total kill count is passed with it.
    /// </summary>
    private void LoseUpdate()
    {
        mGameLogic.mPlayer.transform.position += Vector3.left * Time.deltaTime * MoveSpeed;

        if (mGameLogic.mPlayer.transform.position.x < RemoveX)
        {
			if (!mFinalDone)
			{
				mFinalDone = true;
				
				if (mGameLogic.mEndless)
				{
					mGameLogic.mMenuManager.LevelFailed(mGameLogic.mTotalKills);
				}
				else
				{
					mGameLogic.mMenuManager.LevelFailed();
				}
			}
        }
    }


    /// <summary>
    /// Shows the loading screen fully opaque before loading mNextLevelName. Clearing IsRetry lets
    /// the next level's Awake show the comic.
    /// </summary>
    public static void NextLevel()
    {
        mGameLogic.mLoadingScreen.SetActiveRecursively(true);
        mGameLogic.mLoadingScreen.renderer.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
        mGameLogic.mLoadingScreen.renderer.Render(0);

		IsRetry = false;
        Application.LoadLevel(mGameLogic.mNextLevelName);
    }

    /// <summary>
    /// Reloads the current scene with IsRetry set, which Awake turns into skipping the comic.
    /// </summary>
    public static void RetryLevel()
    {
        mGameLogic.mLoadingScreen.SetActiveRecursively(true);
        mGameLogic.mLoadingScreen.renderer.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
        mGameLogic.mLoadingScreen.renderer.Render(0);

		IsRetry = true;
        Application.LoadLevel(Application.loadedLevelName);
    }

    public static void BangPunch(float y)
    {
        mGameLogic.mEffectManager.BangAttack(y);
    }

    public static void BangPerfectPunch(float y)
    {
        mGameLogic.mEffectManager.BangPerfectAttack(y);
    }

    public static void SpawnExplosion(Vector3 pos, bool sound, bool perfect)
    {
        mGameLogic.mEffectManager.DeathExplosion(pos, sound, perfect, false);
    }

    public static void CameraShake()
    {
        mGameLogic.mCameraShakeTimer = mGameLogic.mCameraShakeTime;
        // This overload resets the strength to 0.5, replacing any inspector value of
        // mCameraShakeStrength.
        mGameLogic.mCameraShakeStrength = 0.5f;
    }
    public static void CameraShake(float strength)
    {
        mGameLogic.mCameraShakeTimer = mGameLogic.mCameraShakeTime;
        mGameLogic.mCameraShakeStrength = strength;
    }

    /// <summary>
    /// Inclusive at both ends: with mPunchRange 3, x 0 and x 3 are in range but x -0.1 is not.
    /// </summary>
    private static bool IsInPunchRange(float x)
    {
        return x <= mGameLogic.mPunchRange && x >= 0.0f;
    }

    /// <summary>
    /// Keeps the leftmost candidate: a new enemy replaces the target unless its x is greater. Of
    /// enemies at x 2.5 and 1.2, the one at 1.2 wins, and an equal x also replaces.
    /// </summary>
    public static void CheckInRange(Enemy enemy)
    {
        if (!IsInPunchRange(enemy.Position.x))
        {
            return;
        }

        if (mGameLogic.mEnemyInRange != null && enemy.Position.x > mGameLogic.mEnemyInRange.Position.x)
        {
            return;
        }

        mGameLogic.mEnemyInRange = enemy;
    }

    /// <summary>
    /// Showing the boss overrides any normal target; hiding it clears the target only if the boss
    /// is still the target.
    /// </summary>
    public static void SetBossPunchable(bool punchable)
    {
        if (punchable)
        {
            mGameLogic.mEnemyInRange = mGameLogic.mBoss;
        }
        else
        {
            if (mGameLogic.mEnemyInRange == mGameLogic.mBoss)
            {
                mGameLogic.mEnemyInRange = null;
            }
        }
    }

    private static bool IsInAttackRange(float x)
    {
        // No attack lands once the level is won or lost.
        return x <= mGameLogic.mEnemyRange && x >= 0.0f && !mGameLogic.mWin && !mGameLogic.mLose;
    }

    public static bool CheckAttack(Enemy enemy)
    {
        if (!IsInAttackRange(enemy.Position.x))
        {
            return false;
        }
        // Any landed hit forfeits the no-hit achievement for this run.
        mGameLogic.mBeenHit = true;

        mGameLogic.mPlayer.Damage();
        mGameLogic.mEffectManager.AddAttack(enemy.name);

        if (mGameLogic.mBossSpawned)
        {
            CameraShake(1.0f);
        }
        else
        {
            CameraShake();
        }
        return true;
    }

    /// <summary>
    /// Set by ReportPerfect and consumed by the next kill outside the boss fight.
    /// </summary>
    private static bool mPerfect = false;

    public static void ReportPerfect()
    {
        mPerfect = true;
    }
    /// <summary>
    /// Returns true only when a pending perfect is consumed. Boss hits shake at 0.55 and return
    /// before counting, which leaves mPerfect pending. In endless mode a perfect kill scores 400
    /// plus 100 (or 650 with Player.ThunderUp), a plain kill 100 and a thunder kill 250.
    /// </summary>
    public static bool ReportKill()
    {
        bool result = false;

        if (mGameLogic.mBossSpawned)
        {
            CameraShake(0.55f);
        }
        else if (mPerfect)
        {
            CameraShake();
            result = true;
            mPerfect = false;
        }
        else if (Player.ThunderUp)
        {
            CameraShake();
        }

        if (mGameLogic.mBossSpawned)
        {
            return false;   //Punches do not count
        }

        mGameLogic.mKills++;
        mGameLogic.mEnemyInRange = null;

        if (mGameLogic.mEndless)
        {
            mGameLogic.mTotalKills++;

            if (result)
            {
                mGameLogic.mMenuManager.IncreaseKill(400);
            }

            if (Player.ThunderUp)
            {
                mGameLogic.mMenuManager.IncreaseKill(250);
            }
            else
            {
                mGameLogic.mMenuManager.IncreaseKill(100);
            }
        }

        // The threshold is per stage. After the last stage in endless mode the index stays there,
        // so each further batch of that many kills calls IncreaseMoveSpeed again.
        if (mGameLogic.mKills >= mGameLogic.mKillsToSpeedUp[mGameLogic.mCurrentSpeedIndex])
        {
            mGameLogic.mKills = 0;
            IncreaseMoveSpeed();
        }

        return result;
    }

    private static float GetSpawnRate()
    {
        // Picks a random delay between the current stage's min and max.
        return Random.Range(mGameLogic.mSpawnRates[mGameLogic.mCurrentSpeedIndex].x, mGameLogic.mSpawnRates[mGameLogic.mCurrentSpeedIndex].y);
    }

    private static int mNextTempStorage = 0;
    /// <summary>
    /// Holds sprites reported while no instance or adder is ready. At most 240 can wait between
    /// flushes; a 241st write throws IndexOutOfRangeException.
    /// </summary>
    private static SpriteAnimation[] mTempStorage = new SpriteAnimation[240];

    public static void AddSprite(SpriteAnimation spriteAnimation)
    {
        if (mGameLogic == null || mGameLogic.mSpriteAdder == null)
        {
            mTempStorage[mNextTempStorage++] = spriteAnimation;
            return;
        }

        mGameLogic.mSpriteAdder.Add(spriteAnimation);
    }

    public static void ToGame()
    {
        mGameLogic.mMusicManager.ToGame();
    }
}
