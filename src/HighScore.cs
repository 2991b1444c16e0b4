/*
 * Keeps the top five scores, highest first, in PlayerPrefs keys TBScore0 to TBScore4 and loads
 * them on first use.
 */
using UnityEngine;

public static class HighScore
{
    private static int[] mScores;
    private static bool mInitialized;

    public static void Initialize()
    {
        mScores = new int[5];

        for (int i = 0; i < mScores.Length; i++)
        {
            mScores[i] = PlayerPrefs.GetInt("TBScore" + i, 0);
        }

        mInitialized = true;
    }
    
    public static int[] GetScores()
    {
        if (!mInitialized)
        {
            Initialize();
        }
        return mScores;
    }

    //returns index of new high score
    public static int CheckNewHighScore(int score)
    {
        if (!mInitialized)
        {
            Initialize();
        }

        for (int i = 0; i < mScores.Length; i++)
        {
            // Inserts at the first slot the score strictly beats, shifts lower scores down and
            // drops the last. With 900, 700, 500, 0, 0, a score of 700 lands at index 2. Returns
            // -1 when no slot is beaten.
            if (score > mScores[i])
            {
                for (int j = mScores.Length - 1; j > i; j--)
                {
                    mScores[j] = mScores[j - 1];
                }
                mScores[i] = score;

                SaveScores();

                AchievementSystem.CheckHighscoreAchievements();

                return i;
            }
        }
        AchievementSystem.CheckHighscoreAchievements();

        return -1;
    }

    private static void SaveScores()
    {
        for (int i = 0; i < mScores.Length; i++)
        {
            PlayerPrefs.SetInt("TBScore" + i, mScores[i]);
        }
    }
}
