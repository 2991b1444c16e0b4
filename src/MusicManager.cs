/*
 * Crossfades the level's looping tracks. The comic track plays first and ToGame switches to the
 * walk track. ToRun and ToBoss each fade the previous track out and the next in over one second of
 * Update time. Lose stops the other tracks and plays the lose music.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioSource mComicMusic;
    public AudioSource mWalkMusic;
    public AudioSource mRunMusic;
    public AudioSource mBossMusic;
    public AudioSource mLoseMusic;

    /// <summary>
    /// The run and boss blends each keep their own value, so one started during the other
    /// neither resets nor speeds it.
    /// </summary>
    private float mBlendValue;
    private float mBossBlendValue;
    private bool mToRun;
    private bool mToBoss;
    public float mVolume = 0.35f;

    void Start()
    {
        mComicMusic.loop = true;
        mWalkMusic.loop = true;
        mRunMusic.loop = true;
        mRunMusic.volume = 0.0f;
        mBossMusic.loop = true;
        mBossMusic.volume = 0.0f;
        mComicMusic.Play();
    }

    void Update()
    {
        if (mToRun)
        {
            mBlendValue += Time.deltaTime;
            // Example: at blend 0.25 with volume 0.35, the walk track plays at 0.2625 and the run
            // track at 0.0875.
            mWalkMusic.volume = (1.0f - mBlendValue) * mVolume;
            mRunMusic.volume = Mathf.Min(mBlendValue, 1.0f) * mVolume;
            if (mBlendValue >= 1.0f)
            {
                mToRun = false;
                mWalkMusic.Stop();
            }
        }
        if (mToBoss)
        {
            mBossBlendValue += Time.deltaTime;
            // Both fades write the run track's volume. The boss fade writes later in the same
            // frame, so its value wins while both run.
            mRunMusic.volume = (1.0f - mBossBlendValue) * mVolume;
            mBossMusic.volume = Mathf.Min(mBossBlendValue, 1.0f) * mVolume;
            if (mBossBlendValue >= 1.0f)
            {
                mToBoss = false;
                mRunMusic.Stop();
            }
        }
    }

    public void ToGame()
    {
        mComicMusic.Stop();
        mWalkMusic.Play();
    }

    public void ToRun()
    {
        mRunMusic.Play();
        mBlendValue = 0.0f;
        mToRun = true;
    }

    public void ToBoss()
    {
        mBossMusic.Play();
        mBossBlendValue = 0.0f;
        mToBoss = true;
    }

    public void Lose()
    {
        mWalkMusic.Stop();
        mRunMusic.Stop();
        mBossMusic.Stop();
        mComicMusic.Stop();
        mLoseMusic.Play();
    }
}
