/*
 * Base scrolling enemy. Activate places it at the spawn point, and EnemyUpdate moves it left at
 * GameLogic.MoveSpeed with an optional hover, then asks GameLogic whether it is in range and
 * whether it hits the player. Deactivate parks it back at the spawn point and disables it. Punch
 * kills the enemy when the gesture matches mKillAction. Subclasses override Update, Punch,
 * Activate and Deactivate.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public GestureAction mKillAction;
	
	protected Transform mTransform;
	/// <summary>
	/// mPosition is the working position that is written to the transform each frame.
	/// </summary>
	protected Vector3 mPosition;
	
	protected bool mDead;
	protected bool mHasAttacked;
	protected bool mDieOnImpact;
	protected bool mSoundOnDeath;
	
	public Vector3 Position
	{
		get { return mPosition; }
	}
	
	protected float mStartY;
	
	public bool mHalfHover;
	public bool mHover;
	protected float mHoverTime;
	protected bool mHoverUp = true;
	
	private void Awake()
	{
		mTransform = transform;
		
		// This is a name-based default; Bomb.SetBoss also sets it.
		if(name.Contains("Monkey"))
			mDieOnImpact = true;
	}
	
	private void Start()
	{
		mTransform = transform;
		
		// Start runs after the first Activate, so the position it set is kept.
		mPosition = mTransform.position;
		
		mStartY = mPosition.y;
	}
	
	protected virtual void Update()
	{
		if(GameLogic.IsPaused)
			return;
		
		EnemyUpdate();
	}
	
	protected void EnemyUpdate()
	{
		if(mDead)
			return;
		
		mPosition.x -= GameLogic.MoveSpeed * Time.deltaTime;
		
		if(mHover)
		{
			if(mHoverTime > 0.2f && mHoverUp ||
				mHoverTime < -0.2f && !mHoverUp)
				mHoverUp = !mHoverUp;
			
			// The offset swings between about ±0.2 around mStartY, at half speed when mHalfHover
			// is set.
			mHoverTime += (mHoverUp?1:-1) *(mHalfHover?0.5f:1) * Time.deltaTime;
			mPosition.y = mStartY + mHoverTime;
		}
		
		
		mTransform.position = mPosition;
		
		// Off-screen removal comes before the attack check, so a removed enemy cannot attack on
		// that frame.
		if(mPosition.x < GameLogic.RemoveX)	
		{
			Deactivate();
			return;
		}
		else
			GameLogic.CheckInRange(this);
		
		if(!mHasAttacked)	
		{
			// Once true, the check is not repeated; with mDieOnImpact the enemy disappears on the
			// frame it hits.
			mHasAttacked = GameLogic.CheckAttack(this);
		}
		
		if(mHasAttacked && mDieOnImpact)
			Deactivate();
	}
	
	public virtual bool Punch(GestureAction punch)
	{
		if(mDead)
			return false;
		
		if(punch == mKillAction)
		{
			bool perfectHit = false;
			// The perfect window is x from 1.7 to 2.5, inclusive.
			if(Position.x >= 1.7f)
				if(Position.x <= 2.5f)
				{
					GameLogic.ReportPerfect();//points if the enemy is hit within a certain pixel
					perfectHit = true;
				}
			mDead = true;			
			//spawning particles and sound
			GameLogic.SpawnExplosion(transform.position, mSoundOnDeath, perfectHit);
			return Deactivate();
		}
		
		return false;
	}
	
	public virtual void Activate()
	{
		gameObject.SetActiveRecursively(true);
		mPosition = GameLogic.SpawnPoint + new Vector3(0,0,-3);
		mStartY = mPosition.y;
		
		mTransform.position = mPosition;
		
		mDead = false;
		mHasAttacked = false;
	}
	
	public void Activate(bool guide, Vector3 pos)
	{
		if(!guide)
		{
			Activate();
			return;
		}
		
		gameObject.SetActiveRecursively(true);

		// Guide enemies use the given position instead of the spawn point.
		mPosition = pos;
		mStartY = mPosition.y;
		mTransform.position = mPosition;
		
		mDead = false;
		mHasAttacked = false;
	}
	
	public virtual bool Deactivate()
	{
		mPosition = GameLogic.SpawnPoint + new Vector3(0,0,-3);		
		mTransform.position = mPosition;

		gameObject.SetActiveRecursively(false);
		return true;
	}
}
