/*
 * Caches four on-off settings backed by PlayerPrefs integers, 1 for on and 0 for off. Each getter
 * loads its value on first read, writing 1 first when the key is absent, so every setting defaults
 * to on. Each setter updates both the cache and PlayerPrefs.
 */
using UnityEngine;

public static class Options
{
    private static bool mShowBackgrounds;
    /// <summary>
    /// Each mI flag records that the matching value has been read from PlayerPrefs; that first read
    /// replaces the cached field's initial value.
    /// </summary>
    private static bool mIShowBackgrounds = false;
    private static bool mHighQuality = true;
    private static bool mIHighQuality = false;
    private static bool mGuidesOn = true;
    private static bool mIGuidesOn = false;
    private static bool mSoundOn = true;
    private static bool mISoundOn = false;

    public static bool ShowBackgrounds
    {
        get
        {
            if (!mIShowBackgrounds)
            {
                if (!PlayerPrefs.HasKey("ShowBackgrounds"))
                {
                    PlayerPrefs.SetInt("ShowBackgrounds", 1);
                }
                // Any stored value other than 1 reads as off.
                mShowBackgrounds = (PlayerPrefs.GetInt("ShowBackgrounds") == 1);
                mIShowBackgrounds = true;
            }
            return mShowBackgrounds;
        }
        set
        {
            mShowBackgrounds = value;
            PlayerPrefs.SetInt("ShowBackgrounds", mShowBackgrounds ? 1 : 0);
        }
    }

    public static bool HighQuality
    {
        get
        {
            if(!mIHighQuality)
            {
                if (!PlayerPrefs.HasKey("HighQuality"))
                {
                    PlayerPrefs.SetInt("HighQuality", 1);
                }
                mHighQuality = (PlayerPrefs.GetInt("HighQuality") == 1);
                mIHighQuality = true;
            }
            return mHighQuality;
        }
        set
        {
            mHighQuality = value;
            PlayerPrefs.SetInt("HighQuality", mHighQuality ? 1 : 0);

            // Changing quality sets backgrounds to match, so turning quality off hides
            // backgrounds. ShowBackgrounds can still be changed on its own afterwards.
            ShowBackgrounds = mHighQuality;
        }
    }

    public static bool GuidesOn
    {
        get
        {
            if (!mIGuidesOn)
            {
                if (!PlayerPrefs.HasKey("GuidesOn"))
                {
                    PlayerPrefs.SetInt("GuidesOn", 1);
                }
                mGuidesOn = (PlayerPrefs.GetInt("GuidesOn") == 1);
                mIGuidesOn = true;
            }
            return mGuidesOn;
        }
        set
        {
            mGuidesOn = value;
            PlayerPrefs.SetInt("GuidesOn", mGuidesOn ? 1 : 0);
        }
    }

    public static bool SoundOn
    {
        get
        {
            if (!mISoundOn)
            {
                if (!PlayerPrefs.HasKey("SoundOn"))
                {
                    PlayerPrefs.SetInt("SoundOn", 1);
                }
                mSoundOn = (PlayerPrefs.GetInt("SoundOn") == 1);
                mISoundOn = true;
            }
            return mSoundOn;
        }
        set
        {
            mSoundOn = value;
            PlayerPrefs.SetInt("SoundOn", mSoundOn ? 1 : 0);
        }
    }
}
