/*
 * Collects sprites into 6 depth bands of 55 slots each, then registers them all with a
 * SpriteManager. Registration runs backwards: the highest depth comes first, and within a depth
 * the last sprite added comes first.
 */
using UnityEngine;

public class SpriteAdder 
{
    private int[] mNextEmpty;
    /// <summary>
    /// This gives 330 slots. The k-th sprite at depth d sits at d * 55 + k.
    /// </summary>
    private SpriteAnimation[] mSprites = new SpriteAnimation[mDepths * mDepthSize];

    private const int mDepths = 6;
    private const int mDepthSize = 55;

    public SpriteAdder()
    {
        for (int i = 0; i < mSprites.Length; i++)
        {
            mSprites[i] = null;
        }
        mNextEmpty = new int[mDepths];
        for (int i = 0; i < mNextEmpty.Length; i++) {
            mNextEmpty[i] = 0;
        }
    }

    /// <summary>
    /// mDepth must be 0 to 5, or the mNextEmpty index throws.
    /// </summary>
    public void Add(SpriteAnimation sprite)
    {
        // A full depth takes no more sprites, so the next depth's slots are never overwritten.
        if (mNextEmpty[sprite.mDepth] >= mDepthSize)
        {
            Debug.Log("SpriteAdder Error: Overflow in adding to depth: " + sprite.mDepth);
            return;
        }
        mSprites[sprite.mDepth * mDepthSize + mNextEmpty[sprite.mDepth]] = sprite;
        mNextEmpty[sprite.mDepth]++;
    }

    public void TransferAll(SpriteManager spriteManager)
    {
        for (int i = mSprites.Length - 1; i >= 0; i--)
        {
            // Slots that were never filled are skipped.
            if (mSprites[i] == null)
                continue;
            mSprites[i].SetSprite(spriteManager);
        }
    }
}
