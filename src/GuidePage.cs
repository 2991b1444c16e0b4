/*
 * Shows a full-screen tutorial overlay that demonstrates one gesture with an animated finger and
 * waits for the player to perform it. Once Activate is called, Update runs the finger loop through
 * GestureUpdate and compares Gesture.GetAction with mKillAction, while OnGUI draws the background,
 * the optional arrow, enemy and bottom text, the text and the finger. After a matching gesture the
 * exit sound plays, and one second later the page clears mActivated and sets mDeactivated, which
 * other code can poll.
 */
using UnityEngine;

public class GuidePage : MonoBehaviour 
{
	public Texture2D mFinger;
	public Texture2D mFingerDown;
	public Texture2D mBackground;

	public Texture2D mArrow;
	public Texture2D mEnemy;
	public Texture2D mText;
	public Texture2D mBotText;
	public GestureAction mKillAction;

	public AudioClip mEnterSound;
	public AudioClip mExitSound;

	public bool mActivated		= false;
	public bool mDeactivated 	= false;

	private bool mDead			= false;
	private Rect mBGRect;
	private Rect mFingerRect;
	private Rect mArrowRect;
	private Rect mEnemyRect;
	private Rect mTextRect;
	private Rect mBotTextRect;

	private bool mIsFingerDown	= false;

	private Vector2 mCenter		= Vector2.zero;
	public Vector2 mExitDirection = Vector2.right;

	private Vector3 mStartPos;
	private Vector3 mEndPos;

	/// <summary>
	/// Shared clock: before the kill it loops the finger animation, and after the kill it counts
	/// the one-second delay before the page closes.
	/// </summary>
	private float mGestureTimer;

	private bool mSoundPlayed;

	void Start () 
	{
		mCenter.x		= 0;
		mCenter.y		= 0;

		mBGRect			= new Rect(0, 0, Screen.width, Screen.height);
		mFingerRect		= new Rect(Screen.width/3, Screen.height - Screen.height/3
								, Screen.width/10, Screen.width/10);

		mActivated	= false;
		mDeactivated= false;

		// Starting at -0.5 gives half a second with the finger lifted before the first swipe.
		// SetLerpVectors must run after mFingerRect is built, because it reads the rect's width
		// and overwrites its position.
		mGestureTimer = -0.5f;
		SetLerpVectors();

		mArrowRect	= new Rect(Screen.width/4, Screen.height/6, 
							Screen.width/2, Screen.height/3 * 2);

		if (mEnemy != null)
		{
			mEnemyRect			= new Rect();
			mEnemyRect.width	= Screen.width/4;
			mEnemyRect.height	= mEnemyRect.width;
			mEnemyRect.x		= Screen.width/2	- mEnemyRect.width /2f;
			mEnemyRect.y		= Screen.height/2	- mEnemyRect.height/2f;
		}
		
		mTextRect	= new Rect(Screen.width/6, Screen.height/10,
							Screen.width/3 * 2, Screen.height/4);
		mBotTextRect  = new Rect(Screen.width/6, Screen.height - Screen.height/3,
								Screen.width/3 * 2, Screen.height/4);
	}

	/// <summary>
	/// Picks the swipe's screen points from mKillAction, in GUI coordinates where y grows downward,
	/// and parks the finger at the start. For PunchRight on a 960x640 screen the finger moves from
	/// (320, 427) to (640, 427). Jump uses one point twice, so the finger only presses in place.
	/// </summary>
	void SetLerpVectors()
	{
		switch (mKillAction)
		{
		case GestureAction.Jump:
			mStartPos	= new Vector3(Screen.width - mFingerRect.width/3
										- Screen.width/3, Screen.height/2, 0);
			mEndPos		= mStartPos;
			break;
		case GestureAction.PunchRight:
			mStartPos	= new Vector3(Screen.width/3, 
									Screen.height - Screen.height/3, 0);
			mEndPos		= new Vector3(Screen.width - mStartPos.x, mStartPos.y, 0);
			break;
		case GestureAction.PunchLeft:
			mStartPos	= new Vector3(Screen.width - Screen.width/3, 
									Screen.height - Screen.height/3, 0);
			mEndPos		= new Vector3(Screen.width/3, mStartPos.y, 0);
			break;
		case GestureAction.PunchDown:
			mStartPos	= new Vector3(Screen.width - Screen.width/3, 
									Screen.height/3, 0);
			mEndPos		= new Vector3(mStartPos.x, Screen.height - mStartPos.y, 0);
			break;
		case GestureAction.PunchUp:
			mStartPos	= new Vector3(Screen.width - Screen.width/3, 
									Screen.height - Screen.height/3, 0);
			mEndPos		= new Vector3(mStartPos.x, Screen.height/3, 0);
			break;
		}

		mFingerRect.x = mStartPos.x;
		mFingerRect.y = mStartPos.y;
	}

	void OnGUI()
	{
		if (mActivated)
		{
			GUI.DrawTexture(mBGRect, mBackground);
			if (mArrow != null)
			{
				GUI.DrawTexture(mArrowRect, mArrow);
			}
			if (mEnemy != null)
			{
				GUI.DrawTexture(mEnemyRect, mEnemy);
			}

			GUI.DrawTexture(mTextRect, mText);
			if (mBotText != null)
			{
				GUI.DrawTexture(mBotTextRect, mBotText);
			}
			GUI.DrawTexture(mFingerRect, ((!mIsFingerDown)?(mFinger):(mFingerDown)));
		}
	}

	void Update()
	{
		if (!mActivated)
		{
			return;
		}

		GestureUpdate();

		if (!mDead)
		{
			// Checked only while alive, so a repeated gesture does not replay the exit sound.
			// Resetting the timer starts the one-second close delay.
			if (Gesture.GetAction() == mKillAction)
			{
				mDead = true;
				audio.PlayOneShot(mExitSound);
				mGestureTimer = 0;
			}
		}
		else if (mGestureTimer > 1)
		{
			mActivated		= false;
			mDeactivated	= true;
		}
	}

	/// <summary>
	/// The timer advances on every active frame, and the finger runs a 1.5-second loop. From 0 to 1
	/// the finger is down and moves linearly from mStartPos to mEndPos; at 0.5 it is halfway. Below
	/// 0 and from 1 to 1.5 it is lifted, and past 1.5 the loop restarts at 0.
	/// </summary>
	void GestureUpdate()
	{
		mGestureTimer += Time.deltaTime;
		if (mDead)
		{
			return;
		}

		if (mGestureTimer > 1.5f)
		{
			mGestureTimer = 0.0f;
		}
		else if (mGestureTimer < 0.0f || mGestureTimer > 1.0f)
		{

			mIsFingerDown	= false;
		}
		else 
		{
			mIsFingerDown = true;

			mFingerRect.x = Vector3.Lerp(mStartPos, mEndPos, mGestureTimer).x;
			mFingerRect.y = Vector3.Lerp(mStartPos, mEndPos, mGestureTimer).y;
		}	
	}

	/// <summary>
	/// Can be called repeatedly; the enter sound plays only on the first call, since mSoundPlayed
	/// is never cleared.
	/// </summary>
	public void Activate()
	{
		mActivated = true;
		if (!mSoundPlayed)
		{
			audio.PlayOneShot(mEnterSound);
			mSoundPlayed = true;
		}
		
	}

	/// <summary>
	/// Closes the page at once, with no exit sound and no delay.
	/// </summary>
	public void Deactivate()
	{
		mActivated		= false;
		mDeactivated	= true;
		
	}
}
