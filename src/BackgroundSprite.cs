/*
 * Hides itself on Start and, on each Activate, re-shows itself and moves to the spawn point plus
 * mOffset, shifted right by its own horizontal scale. The Transform property fetches and caches
 * the transform on first use.
 */
using UnityEngine;

public class BackgroundSprite : SpriteAnimation
{
    private Transform mTransform;
    public float mMoveRate = 1;
    public Vector3 mOffset = new Vector3(0, 0, 0.1f);
    public Transform Transform
    {
        get
        {
            if (mTransform == null) mTransform = transform;
            return mTransform;
        }
    }
	void Start()
    {
        mTransform = transform; 
        Deactivate();
	}
	public void Activate()
    {
        gameObject.SetActiveRecursively(true);
        if (mTransform == null) mTransform = transform;
        // mScaleX goes straight into x, so a scale of 3 places the sprite 3 units further right.
        mTransform.position = GameLogic.SpawnPoint + mOffset + Vector3.right * mScaleX;
    }
    public void Deactivate()
    {
        gameObject.SetActiveRecursively(false);
    }
}
