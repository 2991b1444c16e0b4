/*
 * Animates one sprite cell by cell and registers itself with GameLogic in Awake. SetSprite must
 * run before any frame or animation change, because it converts cell coordinates to pixels for the
 * quality setting and creates mSprite. Update advances frames on a timer. A finished one-shot
 * either deactivates the object or switches to the queued follow-up animation. OnEnable and
 * OnDisable show and hide the sprite.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour {

	public float mAnimationSpeed = 1;
    private float mTimer = 0;
    public bool mOneShot = false;
    public static bool mAllIgnorePause = false;
	public int mFrameX, mFrameY;
	public int mFrameHeight, mFrameWidth;
	public int mAnimationLength;
    public float mScaleX = 1, mScaleY = 1;
	
    public int mDepth = 0;
	protected int mCurrentFrame;
	protected Sprite mSprite;
	protected float mStartFrameX;
	
	private int mNextFrameY, mNextFrameX, mNextAnimLength;
	private float mNextAnimSpeed;
	
	void Awake()
	{
		GameLogic.AddSprite(this);
	}

	public void SetSprite(SpriteManager manager)
	{
		// Cells are 64 px in high quality and 32 px otherwise. For example, row 3 in high quality
		// gives 192 + 1 = 193, capped at 2048, and column 2 gives 128 - 1 = 127.
		mFrameY *= Options.HighQuality ? 64 : 32;
		mFrameY = Mathf.Min(mFrameY + 1, Options.HighQuality ? 2048 : 1024);
		mFrameX *= Options.HighQuality ? 64 : 32;
		mFrameX = Mathf.Max(mFrameX + (Options.HighQuality ? -1 : 0), 0);
		
		mFrameWidth /= Options.HighQuality ? 1 : 2;
		mFrameHeight /= Options.HighQuality ? 1 : 2;
		mSprite = manager.AddSprite(gameObject, mScaleX, mScaleY, mFrameX, mFrameY - 1, mFrameWidth, mFrameHeight - 1, false);
		// Frame 0's left UV is kept so that SetFrame can offset from it.
		mStartFrameX = mSprite.lowerLeftUV.x;
		
		// Syncs the hidden flag with the object's current state, since OnEnable or OnDisable may
		// have run before mSprite existed.
		if(gameObject.active)
            OnEnable();
        else
            OnDisable();
	}
	
	void Update()
	{
		if ((GameLogic.IsPaused && !mAllIgnorePause) || mAnimationSpeed == 0 
		    || mAnimationLength < 1 || mAnimationSpeed <= 0) 
            return;
		
		mTimer += Time.deltaTime;
		
		// mAnimationSpeed is seconds per frame: at 0.1, a frame advances once 0.1 s has built up.
		// The timer resets to 0, so extra time is dropped.
		if(mTimer < mAnimationSpeed)
			return;
		
		mTimer = 0;
		NextFrame();
	}
	
	private void NextFrame()
	{
		if (mSprite == null)
			return;
		
		mCurrentFrame++;
		// A nextY of -1, as set by RunAnimationOnce, means deactivate when done. Any other value
		// switches to the queued animation.
		if(mOneShot && mCurrentFrame >= mAnimationLength)
		{
			mOneShot = false;
			if(mNextFrameY == -1)
			{
				Deactivate();
				return;
			}
			SetAnimation(mNextFrameY, mNextAnimLength, mNextAnimSpeed);
			SetFrame(mNextFrameX);
		}
		// Wraps looping animations: with length 4, frame 4 becomes 0.
		mCurrentFrame %= mAnimationLength;
		SetFrame(mCurrentFrame);
	}
	
	public void RunAnimation(int y, int x, int length, float animSpeed, int nextY, int nextX,
		int nextLength, float nextAnimSpeed)
	{
		SetAnimation(y, length, animSpeed);
		mCurrentFrame = x;
		mOneShot = true;
		
		mNextFrameY = nextY;
		mNextFrameX = nextX;
		mNextAnimLength = nextLength;
		mNextAnimSpeed = nextAnimSpeed;
	}
	
	public void RunAnimationOnce()
	{
		mCurrentFrame = 0;
		mOneShot = true;
		mNextFrameY = -1;
	}
	
	public void SetAnimation(int y, int length, float animSpeed)
	{
		mAnimationSpeed = animSpeed;
		mAnimationLength = length;
		mCurrentFrame = 0;
		mFrameY = y;
		mFrameY *= Options.HighQuality ? 64 : 32;
		mFrameY = Mathf.Min(mFrameY + 1, Options.HighQuality ? 2048 : 1024);
		// Only the row changes here. mFrameX already holds the pixel value set in SetSprite.
		mSprite.lowerLeftUV = mSprite.manager.PixelCoordToUVCoord(mFrameX, mFrameY);
		mSprite.Transform();
	}
	
	public void SetFrame(int frame)
	{
		mCurrentFrame = frame;
		// Frames sit side by side in one row, so frame n starts n frame widths to the right of
		// mStartFrameX.
		mSprite.lowerLeftUV = new Vector2(mStartFrameX + mSprite.uvDimensions.x * mCurrentFrame, 
		                                  mSprite.lowerLeftUV.y);
	}
	
	public void SetAlpha(float alpha)
	{
		mSprite.SetColor(new Color(1, 1, 1, alpha));
	}
	
	public void Activate()
	{ 
		gameObject.SetActiveRecursively(true);
		mCurrentFrame = 0;
	}
    
    public void Deactivate() 
    { 
        gameObject.SetActiveRecursively(false);
    }	
    
    void OnDisable()
    {
        if (mSprite != null)
        {
            mSprite.Transform();
            mSprite.hidden = true;
        }
    }

    void OnEnable()
    {
        if (mSprite != null) 
        {
            mSprite.Transform();
            mSprite.hidden = false;
        }
    }
}
