/*
 * Moves a bomb thrown by a boss along a falling arc until it lands at y = 0, then hands it to the
 * shared Enemy update, which scrolls it and checks punches and hits. Activate picks a random
 * direction frame and the punch that destroys it. Deactivate tells the owning Boss whether the
 * bomb was punched or hit the player. Boss calls SetBoss before it first deactivates its bombs.
 */
using UnityEngine;

public class Bomb : Enemy
{
	public float mThrowHeight = 5.0f;
	public float mFallSpeed = 5;
	
	private Vector3 mStartPos;
	
	private Boss mBoss;
	
	private bool mThrow = true;
	private float mDownMove;
	private float mMove;
	private float mArc;
	
	private SpriteAnimation mSprite;
	
	// Update is called once per frame
	protected override void Update()
	{
		if(GameLogic.IsPaused)
			return;
		
		BombUpdate();
		
		if(!mThrow)
			EnemyUpdate();
	}
	
	private void BombUpdate()
	{
		if(!mThrow)
			return;
		
		mPosition.x = mStartPos.x + mArc;
		// mArc grows linearly, so the bomb drifts right at a fifth of mFallSpeed per second.
		mArc += Time.deltaTime * mFallSpeed * 0.2f;
		
		mPosition.y = mThrowHeight + mDownMove;
		// mMove starts at mThrowHeight and drops by mFallSpeed per second, so height rises first
		// and then falls; with 5 and 5, the bomb peaks after 1 s.
		mDownMove += Time.deltaTime * mMove;
		mMove += Time.deltaTime * -mFallSpeed;
		
		if(mPosition.y <= 0)
		{
			mPosition.y = 0;
			mThrow = false;
		}
		
		mTransform.position = mPosition;
	}
	
	private void RandomBomb(bool onlyHorizontal)
	{
		int random;
		// Random.Range(0, 2) gives 0 or 1: 0 maps to frame 2 (PunchLeft) and 1 to frame 0
		// (PunchRight).
		if(onlyHorizontal)
			random = Random.Range(0, 2) <= 0?2:0;
		else
			random = Random.Range(0, 4);
		
		mSprite.SetFrame(random);
		switch(random)
		{
			case 0:
				mKillAction = GestureAction.PunchRight;
				break;
			case 1:
				mKillAction = GestureAction.PunchUp;
				break;
			case 2:
				mKillAction = GestureAction.PunchLeft;
				break;
			case 3:
				mKillAction = GestureAction.PunchDown;
				break;
		}
	}
	
	public void Activate(Vector3 startPos, bool onlyHorizontal)
	{
		gameObject.SetActiveRecursively(true);
		if(mSprite == null)
			mSprite = GetComponent<SpriteAnimation>();
		
		RandomBomb(onlyHorizontal);
		
		mDead = false;
		mHasAttacked = false;
		
		mThrow = true;
		mStartPos = startPos;
		mDownMove = 0;
		mMove = mThrowHeight;
		mArc = 0;
		
		mPosition.x = mStartPos.x;	
		mPosition.y = mThrowHeight + mDownMove;	
		mPosition.z = 0.0f;
		mTransform.position = mPosition;		
	}
	
	public override bool Deactivate()
	{
		mThrow = false;
		mPosition = GameLogic.SpawnPoint;		
		mTransform.position = mPosition;
		
		// mDead is set by a successful punch, and mHasAttacked by a hit on the player.
		if(mDead)
			mBoss.ReportBombDeath();
		if(mHasAttacked)
			mBoss.ReportBombHit();
		
		gameObject.SetActiveRecursively(false);
		return true;
	}
	
	public void SetBoss(Boss boss)
	{
		mBoss = boss;
		mDieOnImpact = true;
		mSoundOnDeath = true;
	}
}
