/*
 * Scrolls pooled background sprites from right to left in one of two modes fixed by
 * Options.ShowBackgrounds: a full mode with a pool of road pieces, a pool for each further layer
 * and a sky, or a low-quality mode with three copies of one sprite. Each layer works as a ring
 * buffer: mFirst marks its leftmost live piece, which is the only piece moved by speed, and the
 * other pieces are laid end to end after it. mNextBackground marks the next piece to activate.
 * Pieces that pass GameLogic.RemoveX are deactivated and the ring advances. The arrays Start
 * builds serve only the mode read at that time.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
	#region Variables
    public int mBackgroundInstances = 2;
    public int mRoadInstances = 8;
    public GameObject mSkyPrefab;
    
    private BackgroundSprite[] mBackgrounds;
    
    private BackgroundSprite mSky;
    
    public BackgroundSprite[] mBackgroundPrefabs;
    
    public BackgroundSprite mLQBackgroundPrefab;
    private BackgroundSprite[] mLQBackgrounds;
    
    private int[] mNextBackground;
    private int[] mFirst;
    
    public float mXOffset;
    
    private bool mInitiated;
	#endregion
    
    #region Defaults
    // Use this for initialization
	void Start ()
	{
	    if(!Options.ShowBackgrounds)
	    {
			mLQBackgrounds = new BackgroundSprite[3];
			for(int i = 0; i < mLQBackgrounds.Length; ++i)
	    	{
				mLQBackgrounds[i] = ((GameObject)Instantiate(mLQBackgroundPrefab.gameObject, GameLogic.SpawnPoint, Quaternion.identity)).GetComponent<BackgroundSprite>();
			}
			
			mNextBackground = new int[1];
			mFirst = new int[1];
	    }
	    else
	    {		
			// Flat layout: slots 0 to mRoadInstances-1 hold the road (prefab 0), followed by
			// mBackgroundInstances slots for each further prefab; with the defaults and three
			// prefabs that is 2*2+8 = 12 slots.
			mBackgrounds = new BackgroundSprite[mBackgroundInstances*(mBackgroundPrefabs.Length-1)+mRoadInstances];
			for(int j = 0; j < mBackgroundPrefabs.Length; ++j)
			{
				if(j == 0)
				{
					for(int i = 0; i < mRoadInstances; ++i)
					{
						mBackgrounds[i] = ((GameObject)Instantiate(mBackgroundPrefabs[j].gameObject, GameLogic.SpawnPoint, Quaternion.identity)).GetComponent<BackgroundSprite>();
					}
				}
				else
				{
					for(int i = 0; i < mBackgroundInstances; ++i)
					{
						mBackgrounds[i+mRoadInstances+(j-1)*mBackgroundInstances] = ((GameObject)Instantiate(mBackgroundPrefabs[j].gameObject, GameLogic.SpawnPoint, Quaternion.identity)).GetComponent<BackgroundSprite>();
					}
				}
			}
					
			// The sky is not pooled and this class never moves it; LateUpdate only keeps it
			// active.
			mSky = ((GameObject)Instantiate(mSkyPrefab, new Vector3(6, 0, 0), Quaternion.identity)).GetComponent<BackgroundSprite>();
			mSky.gameObject.SetActiveRecursively(true);
				
			// One start cursor and one spawn cursor per prefab layer; low-quality mode uses only
			// layer 0.
			mNextBackground = new int[mBackgroundPrefabs.Length];
			mFirst = new int[mBackgroundPrefabs.Length];
		}
	}
	
	/// <summary>
	/// Runs once, from the first unpaused LateUpdate. It activates the first pieces and pins the
	/// first piece of each layer at x = -5 plus that piece's mOffset; MoveBackgrounds chains the
	/// rest of the pieces after it.
	/// </summary>
	private void PlaceStart()
	{
	    if(Options.ShowBackgrounds)
	    {
        	mInitiated = true;
	    	
    		Vector3 topLeft = Vector3.left * 5;		
    		
    		AddBackground(0);
    		GetFirst(0).Transform.position = topLeft + GetFirst(0).mOffset;
    		
			// With mRoadInstances at 8, this activates 6 more road pieces, 7 in all;
			// HandleSpawning activates the last one on the next frame.
			for(int i = 0; i < mRoadInstances-2; ++i)		
				AddBackground(0);
			
			for(int i = 1; i < mBackgroundPrefabs.Length; ++i)
			{
				AddBackground(i);
				GetFirst(i).Transform.position = topLeft + GetFirst(i).mOffset;
				AddBackground(i);
			}
	    }
	    else
	    {
        	mInitiated = true;
	    	
    		Vector3 topLeft = Vector3.left * 5;		
    		
    		AddBackground(0);
    		GetFirst(0).Transform.position = topLeft + GetFirst(0).mOffset;
    		
			for(int i = 0; i < mLQBackgrounds.Length-1; ++i)
				AddBackground(0);
	    }
	}
	
	private void LateUpdate ()
	{
		if(GameLogic.IsPaused)
			return;
			
        if(!mInitiated)
            PlaceStart();
        
		MoveBackgrounds();
		
		HandleSpawning();
	
        if(Options.ShowBackgrounds)
		if(!mSky.gameObject.active)
			mSky.gameObject.SetActiveRecursively(true);
	}
	#endregion
	
	#region Background Functions
	/// <summary>
	/// For each layer, first drops the leftmost piece if it has left the screen, then moves that
	/// piece. It then walks the ring from mFirst+1 and places each active piece right after the
	/// previous one, stopping at the first inactive piece or after a full loop.
	/// </summary>
	private void MoveBackgrounds()
	{
	    if(Options.ShowBackgrounds)
	    {
			for(int i = 0; i < mFirst.Length; ++i)
			{
				ValidateFirst(i);
				MoveFirst(i);
			    
				Vector3 oldPos = GetFirst(i).Transform.position;
				int offset = mFirst[i]+1;
				offset %= i==0?mRoadInstances:mBackgroundInstances;
				// GetOffsetIndex turns the ring position within a layer into an index in the flat
				// array.
				for(int index = offset+GetOffsetIndex(i) ; offset != mFirst[i] && mBackgrounds[index].gameObject.active; index = offset+GetOffsetIndex(i))
				{
				    // Each piece sits one width (mScaleX) past the previous, less mXOffset; with
				    // width 4 and mXOffset 0.05 the next piece lands 3.95 to the right.
				    oldPos.x += mBackgrounds[index].mScaleX - mXOffset;
				    mBackgrounds[index].Transform.position = oldPos;
				    
					offset++;
					offset %= i==0?mRoadInstances:mBackgroundInstances;
				}
			}
	    }
	    else
	    {
			ValidateFirst(0);
			MoveFirst(0);
		    
			Vector3 oldPos = GetFirst(0).Transform.position;
			int offset = mFirst[0]+1;
			offset %= mLQBackgrounds.Length;
			for(; offset != mFirst[0] && mLQBackgrounds[offset].gameObject.active; offset++, offset%=mLQBackgrounds.Length)
			{
			    // Low-quality mode spaces pieces by width plus each piece's own mOffset.x instead
			    // of subtracting mXOffset.
			    oldPos.x += mLQBackgrounds[offset].mScaleX + mLQBackgrounds[offset].mOffset.x;
			    mLQBackgrounds[offset].Transform.position = oldPos;
			}
	    }
	}
	
	private void HandleSpawning()
	{   
	    if(Options.ShowBackgrounds)
	    {
			// Tries to top up layers 0 to 2 every frame; AddBackground returns early when a
			// layer's pool is already fully active.
			for(int i = 0; i < 3; ++i)
			{
				AddBackground(i);
			}
	    }
	    else
	    {
			if(GetNumOfActives(0) >= mLQBackgrounds.Length)
				return;
			
			mLQBackgrounds[mNextBackground[0]].Activate();
			mNextBackground[0]++;
			mNextBackground[0] %= mLQBackgrounds.Length;
	    }
	}
	
	private void MoveFirst(int index)
	{
		// Speed is scaled by the piece's mMoveRate, so a rate of 0.5 scrolls at half of
		// GameLogic.MoveSpeed.
		GetFirst(index).Transform.Translate(new Vector3((GetFirst(index).mMoveRate * -GameLogic.MoveSpeed) * Time.deltaTime,0,0));
	}
	
	private void ValidateFirst(int index)
	{
		// A piece is removed only once its x is a full width (mScaleX) left of RemoveX.
		if(GetFirst(index).Transform.position.x < GameLogic.RemoveX - GetFirst(index).mScaleX)
		{
			GetFirst(index).Deactivate();
			mFirst[index]++;
	            if(Options.ShowBackgrounds)
	            {
					mFirst[index] %= index==0?mRoadInstances:mBackgroundInstances;
		        }
		        else
		        {
					mFirst[index] %= mLQBackgrounds.Length;
		        }
		}
	}
	
	private int GetOffsetIndex(int index)
	{
		// Layer 0 starts at slot 0, layer 1 at mRoadInstances and layer 2 at
		// mRoadInstances+mBackgroundInstances, which is 0, 8 and 10 with the defaults.
		return (index>0?mRoadInstances:0) + (index>1?mBackgroundInstances:0);
	}
	
	private BackgroundSprite GetFirst(int index)
	{
	    if(Options.ShowBackgrounds)
	    {
			return mBackgrounds[GetOffsetIndex(index) + mFirst[index]];
		}
		else
		{
			return mLQBackgrounds[mFirst[index]];
		}
	}
	
	private void AddBackground(int index)
	{
	    if(Options.ShowBackgrounds)
	    {
			// When the layer is full, the spawn cursor is not advanced either.
			if(GetNumOfActives(index) >= (index==0?mRoadInstances:mBackgroundInstances))
				return;
					
			mBackgrounds[mNextBackground[index]+GetOffsetIndex(index)].Activate();
			mNextBackground[index]++;
			mNextBackground[index] %= index==0?mRoadInstances:mBackgroundInstances;
	    }
	    else
	    {
			if(GetNumOfActives(index) >= mLQBackgrounds.Length)
				return;
					
			mLQBackgrounds[mNextBackground[index]].Activate();
			mNextBackground[index]++;
			mNextBackground[index] %= mLQBackgrounds.Length;
	    }
	}
	
	private int GetNumOfActives(int index)
	{
	    if(Options.ShowBackgrounds)
	    {
			int count = 0;
			for(int i = 0; i < (index==0?mRoadInstances:mBackgroundInstances); ++i)
			{
				count += mBackgrounds[GetOffsetIndex(index) + i].gameObject.active?1:0;
			}
			return count;
		}
	    else
	    {
			int count = 0;
			for(int i = 0; i < mLQBackgrounds.Length; ++i)
			{
				count += mLQBackgrounds[i].gameObject.active?1:0;
			}
			return count;
	    }
	}
	#endregion
}
