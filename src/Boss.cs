/*
 * A boss that holds a pool of bombs and moves along x in steps; it can be punched only at the
 * nearest step. Each bomb the player destroys brings it one step closer, and each bomb that hits
 * the player pushes it two steps back. A successful punch costs HP, moves bomb spawning to the
 * next rate range and sends the boss back to the farthest step. At zero HP it plays explosions
 * while retreating, then registers an achievement, raises the game speed and deactivates.
 */
using UnityEngine;

public class Boss : Enemy {
	public bool mIsScientist;
	private int mHalfHP;
	
	public int mHP = 3;
	public int mDistances = 7;
	
	public float mMoveSpeed = 3.0f;
	
	public int mBombInstances = 10;
	public Bomb mBombPrefab;
	public Vector2[] mBombSpawnRates;
	
	private float mDeathTimer = 5.0f;
	
	private Bomb[] mBombs;
	
	private float mSpawnTimer;
	
	private int mNextBomb;
	
	private int mCurrentSpawnRate;
	
	private float mDistance;
	private float mTargetDistance;
	private int mCurrentDistance;
	
	private float mDamagedTimer;
	
	private bool mReachedTarget;
	
	private EffectManager mEffectManager;
	
	private float mExplosionTimer;
	
	private void Awake()
	{
		mBombs = new Bomb[mBombInstances];
		for(int i = 0; i < mBombInstances; ++i)
		{
			mBombs[i] = ((GameObject)Object.Instantiate(mBombPrefab.gameObject)).GetComponent<Bomb>();
			mBombs[i].SetBoss(this);
		}
		
		// Each mBombSpawnRates entry is a (min, max) range in seconds, and mCurrentSpawnRate
		// selects which one is used.
		mSpawnTimer = Random.Range(mBombSpawnRates[mCurrentSpawnRate].x, mBombSpawnRates[mCurrentSpawnRate].y);
		
		DeactivateAllBombs();
		
		// 10 units are split into mDistances steps: with 7 steps each is about 1.43, so the target
		// x runs from 3 at step 0 to 13 at step 7.
		mDistance = 10.0f/mDistances;
		mCurrentDistance = mDistances;
		CalcTargetDistance();
		
		// Integer division: an HP of 3 gives 1.
		mHalfHP = mHP/2;
	}
		
	private void Start()
	{
		mStartY = 2.5f;
		// The base Enemy.Activate clears mDead and mHasAttacked, so the Deactivate that follows
		// sends no report to the boss.
		for(int i = 0; i < mBombInstances; ++i)
		{
			mBombs[i].Activate();
			mBombs[i].Deactivate();
		}
	}
	
	protected override void Update()
	{
		if(GameLogic.IsPaused)
			return;
		
		if(mHP <= 0)
		{
			Death();
			return;
		}
		else
		{
			// Bombs are thrown only while the boss is standing still and not at step 0.
			if(mCurrentDistance != 0 && mReachedTarget)
				BombUpdate();
			MoveUpdate();
		}
		
		if(mCurrentDistance == 0 && mReachedTarget)
			GameLogic.SetBossPunchable(true);
		else
			GameLogic.SetBossPunchable(false);
		
		if(mDamagedTimer > 0)
			mDamagedTimer -= Time.deltaTime;
		
		if(mHover)
		{
			// The boss hovers between +0.4 and -0.3, unlike Enemy's ±0.2, and writes to transform
			// directly rather than through mPosition.
			if(mHoverTime > 0.4f && mHoverUp ||
				mHoverTime < -0.3f && !mHoverUp)
				mHoverUp = !mHoverUp;
			
			mHoverTime += (mHoverUp?1:-1) * Time.deltaTime;
			transform.position = new Vector3(transform.position.x, mStartY + mHoverTime, transform.position.z);
		}
	}
	
	private void BombUpdate()
	{
		mSpawnTimer -= Time.deltaTime;
		if(mSpawnTimer <= 0)
		{
			mSpawnTimer = Random.Range(mBombSpawnRates[mCurrentSpawnRate].x, mBombSpawnRates[mCurrentSpawnRate].y);
			ThrowBomb();
		}
	}
	
	private bool MoveUpdate()
	{
		// Being within 0.1 of the target counts as arrived; otherwise the boss moves toward it at
		// mMoveSpeed.
		if(Mathf.Abs(mTargetDistance - transform.position.x) < 0.1f)
		{
			mReachedTarget = true;
			return true;
		}
		
		mReachedTarget = false;
		
		transform.position += new Vector3(Time.deltaTime * mMoveSpeed * (mTargetDistance<transform.position.x?-1:1), 0, 0);
		return false;
	}
	
	public override bool Punch(GestureAction punch)
	{
		// Punches are ignored during the one-second damage window, and for an object whose name
		// contains "NekoMan" unless the player is jumping.
		if(mDamagedTimer > 0 || (name.Contains("NekoMan") && !Player.Jumping))
			return false;
		
		//Hit + 1
		if(Player.ThunderUp)//Power Align
		{
			// With Player.ThunderUp, one punch counts double for both HP and the spawn-rate index.
			mCurrentSpawnRate += 2;
			mHP -= 2;
		}
		else
		{
			mCurrentSpawnRate++;
			mHP--;
		}
		
		mHP = Mathf.Max(0, mHP);
		
		//50% HP animation
		if(mHP <= mHalfHP)
		{
			GetComponent<SpriteAnimation>().SetFrame(0);		
			GetComponent<SpriteAnimation>().SetAnimation(32, 2, 0.1f);
		}
		
		mDamagedTimer = 1;
		
		mCurrentDistance = mDistances;
		CalcTargetDistance();
		
		GameLogic.SetBossPunchable(false);
		
		return true;
	}
	
	public void SetEffectManager(EffectManager manager)
	{
		mEffectManager = manager;
	}
		
	private void Death()
	{
		// Explosions appear every 0.1 s at random offsets while the boss retreats to the farthest
		// step; the achievement is registered only once it arrives there.
		mDeathTimer -= Time.deltaTime;
		mExplosionTimer -= Time.deltaTime;
		if(mExplosionTimer <= 0)
		{
			mExplosionTimer += 0.1f;
			mEffectManager.DeathExplosion(transform.position + new Vector3(Random.Range(-1f, 2f), Random.Range(-1f, 2f), 0), true, false, true);
		}
		
		mCurrentDistance = mDistances;
		if(MoveUpdate())
		{
			if(mIsScientist)
				AchievementSystem.RegisterAchievement(5);
			else
				AchievementSystem.RegisterAchievement(6);
				
			GameLogic.IncreaseMoveSpeed();
			Deactivate();
		}
	}
	
	public void ReportBombDeath()
	{
		// Bombs destroyed during the damage window do not bring the boss closer.
		if(mDamagedTimer > 0)
			return;
		
		//Miss
		mCurrentDistance--;
		mCurrentDistance = Mathf.Max(mCurrentDistance, 0);
		CalcTargetDistance();
		
		// On reaching step 0, all enemies held by EnemyManager are cleared.
		if(mCurrentDistance == 0)
			EnemyManager.Local.DeactivateAll();
	}
	
	public void ReportBombHit()
	{
		//Boss gets hit by bomb
		mCurrentDistance += 2;
		// From step 6 with 7 steps, a hit moves the boss to step 7, not 8.
		mCurrentDistance = Mathf.Min(mCurrentDistance, mDistances);
		CalcTargetDistance();
	}
	
	private void CalcTargetDistance()
	{
		mTargetDistance = mCurrentDistance * mDistance + 3;
	}
		
	private void ThrowBomb()
	{
		if(mDamagedTimer > 0)
			return;
		
		// The bomb spawns 2 units below the boss, and scientist bosses throw only horizontal
		// bombs; the ring reuses the oldest bomb whatever its state.
		mBombs[mNextBomb].Activate(transform.position + Vector3.down*2, mIsScientist);
		
		mNextBomb++;
		mNextBomb %= mBombInstances;
	}
	
	private void DeactivateAllBombs()
	{
		for(int i = 0; i < mBombInstances; ++i)	{
		
			mBombs[i].Deactivate();
		}
	}
	
	public override void Activate ()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public override bool Deactivate ()
	{
		gameObject.SetActiveRecursively(false);
		
		return true;
	}
}
