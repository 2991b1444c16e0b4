/*
 * Runs the title screen as a state machine over MenuState. Update advances the timed intro, the
 * fade to the main menu and the level loading, and OnGUI draws the screen that mState selects,
 * where button clicks change mState. Button rects are computed once in Start from the screen size.
 * Static fields mPlayedIntro and mPlayMenuMusic outlive scene loads, so a return to this scene
 * skips the intro. Escape is stored in mBackKeyDown, and the screens treat it as their back
 * button.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour 
{
	/// <summary>
	/// Counts down from 3.3 s while the first intro image shows, then keeps going negative to time
	/// the later intro steps.
	/// </summary>
	private float mIntroTimer			= 3.3f;
	private MenuState mState			= MenuState.Intro;

	public GameObject mOpenFeint;

	public Font mFont;

	public Texture[] mLevelButtons;
	public Texture mPlayStory;
	public Texture mPlayEndless;
	public Texture mOptions;
	public Texture mCredits;
	public Texture mCreditsDisplay;
	public Texture mHighScore;
	public Texture mMainMenu;
	public Texture mLowQuality;
	public Texture mHighQuality;
	public Texture mGuidesOn;
	public Texture mGuidesOff;
	public Texture mSoundOn;
	public Texture mSoundOff;
	public Texture mLannelia;
	public Texture mContinue;
	public Texture mQuit;
	public Texture mLogo;
	public Texture mOFButton;

	private float mFadeTimer;
	public GameObject mFadePlane;
	public GameObject mHardBackground;
	private bool mInitiated;

	/// <summary>
	/// Static, so the intro plays only once per application run; ToMainMenu sets it.
	/// </summary>
	private static bool mPlayedIntro;

	/// <summary>
	/// -1 selects the endless scene; 1 to 6 select a story level.
	/// </summary>
	private int mLevel;

	public Texture mIntroText;
	public Texture mIntroBolt;
	public Texture mIntroElectricity;

	private Rect mIntroTextRect;
	private Rect mIntroBoltRect;
	private Rect mIntroElecRect;
	private float mIntroLogoTimer;
	public AudioClip mIntroTextAudio;

	public AudioClip mMenuMusic;	
	private static bool mPlayMenuMusic = false;
	public static bool PlayMenuMusic
	{
		get 
		{
			return mPlayMenuMusic;
		}
		set 
		{
			mPlayMenuMusic	= value;
		}
	}

	private AsyncOperation mLoadOperation;
	private bool mCheckedAchievementScore;

	private Rect mContinueRect;

	private bool mBackKeyDown;

	private Rect[] mRMainMenu;
	private Rect[] mRLevelSelect;
	private Rect[] mROptions;
	private Rect[] mRCredits;
	private Rect[] mRHighscore;

	void Start () 
	{
		mOpenFeint.gameObject.SetActiveRecursively(false);
		OpenFeintTest.Initiate();

		if (!mPlayedIntro)
		{
			mHardBackground.SetActiveRecursively(true);
			mState = MenuState.Intro;
		}
		else
		{
			mHardBackground.SetActiveRecursively(false);
			mState = MenuState.MainMenu;
		}

		audio.loop	= true;

		if (mPlayMenuMusic)
		{
			audio.clip		= mMenuMusic;
		}
		audio.Play();

		mFadePlane.SetActiveRecursively(false);

		// Rects

		CreateMainMenu();
		CreateLevelSelection();
		CreateOptions();
		CreateCredits();
		CreateHighscore();
		CreateIntro();
	}

	/// <summary>
	/// Two columns, each half the screen wide less 40, in rows a fifth of the screen high with 5 px
	/// gaps. On a 640-high screen the rows start at y 20 and 153, credits [4] at 286, and the logo
	/// [5] and [8] at 366.
	/// </summary>
	void CreateMainMenu()
	{
		float topInset = 20;
		mRMainMenu = new Rect[9];

		mRMainMenu[0]	= new Rect(20, topInset, Screen.width/2 - 40, Screen.height/5);
		mRMainMenu[1]	= new Rect(20 + Screen.width/2, topInset, Screen.width/2 - 40, Screen.height/5);
		topInset		+= Screen.height / 5 + 5;
		mRMainMenu[2]	= new Rect(20, topInset, Screen.width/2 - 40, Screen.height/5);
		mRMainMenu[3]	= new Rect(20 + Screen.width/2, topInset, Screen.width/2 - 40, Screen.height/5);
		topInset		+= Screen.height / 5 + 5;

		mRMainMenu[4]	= new Rect(Screen.width/2 - Screen.width/10, topInset,
					Screen.width/5, Screen.height/5);
		mRMainMenu[6]	= new Rect(Screen.width/2 - Screen.width/10, Screen.height - 1.8f * (Screen.height/5),
					Screen.width/5, Screen.height/5);
		topInset		+= Screen.height / 8;
		mRMainMenu[5]	= new Rect(Screen.width - 1.5f * Screen.height/5, topInset,
					1.5f * Screen.height/5, 2 * Screen.height/5);

		mRMainMenu[7] 	= new Rect(0, Screen.height - Screen.height/6,
								Screen.height/6, Screen.height/6);

		mRMainMenu[8]	= new Rect(20, topInset, Screen.width/2 - 40, Screen.height/5);
	}

	void CreateLevelSelection()
	{
		float width = Screen.width/3;
		float height = Screen.height/3;
		mRLevelSelect = new Rect[7];

		for (int i = 0; i < 6; i++)
		{
			// Three columns by two rows; for example, i=4 gives column 1, row 1. The seventh rect
			// spans the bottom third as the back button.
			mRLevelSelect[i]	= new Rect(i%3 * width, i/3 * height, width, height);
		}
		mRLevelSelect[6]	= new Rect(0, 2 * height, Screen.width, height);
	}

	void CreateOptions()
	{
		mROptions = new Rect[3];

		mROptions[0]	= new Rect(0, 1.5f * (Screen.height/5), Screen.width, Screen.height/5);
		mROptions[1]	= new Rect(0, 2.5f * (Screen.height/5), Screen.width, Screen.height/5);
		mROptions[2]	= new Rect(20, Screen.height/5 * 4, Screen.width - 40, Screen.height/5);
	}

	void CreateCredits()
	{
		mRCredits = new Rect[2];

		mRCredits[0]	= new Rect(0, 0, Screen.width, Screen.height - Screen.height/5);
		mRCredits[1]	= new Rect(20, Screen.height/5 * 4, Screen.width - 40, Screen.height/5);
	}

	void CreateHighscore()
	{
		float height	= Screen.height/7;

		mRHighscore = new Rect[6];

		for (int i = 0; i < 5; i++)
		{
			mRHighscore[i]	= new Rect(0, i * height, Screen.width, height);
		}
		mRHighscore[5]	= new Rect(20, Screen.height/5 * 4, Screen.width - 40, Screen.height/5);
	}

	void CreateIntro()
	{
		mIntroTextRect	= new Rect(0, 0, Screen.width, Screen.height);
		mIntroBoltRect	= new Rect(0, -Screen.height, Screen.width, Screen.height);
		mIntroElecRect	= new Rect(0, 0, Screen.width, Screen.height);
		// The height is width/3/8, so the continue image keeps an 8:1 shape, for example 320x40 on
		// a 960-wide screen.
		mContinueRect	= new Rect(Screen.width/3, Screen.height - Screen.height/6,
					Screen.width/3, Screen.width/3/8);
	}

	void OnGUI()
	{
		if (!mInitiated)
		{
			// Clearing the backgrounds makes buttons show only their own texture. This runs once
			// because the skin is shared.
			GUI.skin.button.normal.background	= null; 
			GUI.skin.button.hover.background	= null; 
			GUI.skin.button.active.background	= null;
			GUI.skin.button.focused.background	= null; 

			GUI.skin.label.font					= mFont;
			GUI.skin.label.alignment			= TextAnchor.UpperCenter;

			mInitiated = true;
		}

		// Cross promotion shows only on the main menu and loading screens; every other state hides
		// the ad.
		switch (mState)
		{
		case MenuState.MainMenu:
			AdMobAndroidAdapter.ShowCrossPromotion();
			MainMenu();
			break;
		case MenuState.LevelSelection:
			AdMobAndroidAdapter.HideAd();
			LevelSelection();
			break;
		case MenuState.Options:
			AdMobAndroidAdapter.HideAd();
			GUIOptions();
			break;
		case MenuState.Credits:
			AdMobAndroidAdapter.HideAd();
			Credits();
			break;
		case MenuState.HighScore:
			AdMobAndroidAdapter.HideAd();
			ShowHighScore();
			break;
		case MenuState.Intro:
			AdMobAndroidAdapter.HideAd();

			GUIIntro();
			break;
		case MenuState.ToMainMenu:
			AdMobAndroidAdapter.HideAd();

			// The intro keeps drawing under the darkening plane only during the first half of the
			// fade.
			if (mFadeTimer >= 0)
			{
				GUIIntro();
			}
			break;
		case MenuState.LoadLevel:
			AdMobAndroidAdapter.ShowCrossPromotion();
			GUILoadLevel();
			break;
		}
	}

	void MainMenu()
	{
		if (GUI.Button(mRMainMenu[0], mPlayStory))
		{
			mState = MenuState.LevelSelection;
		}
		if (GUI.Button(mRMainMenu[1], mPlayEndless))
		{

			mLevel	= -1;
			mState 	= MenuState.LoadLevel;
			
		}
		if (GUI.Button(mRMainMenu[2], mOptions))
		{
			mState = MenuState.Options;
		}
		if (GUI.Button(mRMainMenu[3], mHighScore))
		{
			mState = MenuState.HighScore;
		}
		if (GUI.Button(mRMainMenu[4], mCredits))
		{
			mState = MenuState.Credits;
		}
		// An empty button over the logo rect makes the whole logo clickable to open an external
		// page.
		GUI.DrawTexture(mRMainMenu[5], mLogo);
		if (GUI.Button(mRMainMenu[5], ""))
		{
			Application.OpenURL("http://www.studio.example");
		}
		if (GUI.Button(mRMainMenu[7], ((!Options.SoundOn)?(mSoundOff):(mSoundOn))))
		{
			Options.SoundOn = !Options.SoundOn;
		}
		if (OpenFeintTest.IsInitiated() && GUI.Button(mRMainMenu[8], mOFButton))
		{
			OpenFeintTest.OpenDashboard();
		}

		if (GUI.Button(mRMainMenu[6], mQuit) || mBackKeyDown)
		{
			Application.Quit();
		}

	}

	void LevelSelection()
	{
		for (int i = 1; i < 7; i++)
		{
			// mLevelButtons holds two textures per level, index 2i-2 for unlocked and 2i-1 for
			// locked. Level 3 therefore uses 4 or 5, and the array needs 12 entries. Clicks on
			// locked levels do nothing.
			if (GUI.Button(mRLevelSelect[i-1],
				   	mLevelButtons[(i*2) - ((!LevelAvailble(i))?(1):(2))]))
			{
				if (LevelAvailble(i))
				{	
					mState	= MenuState.LoadLevel;
					mLevel	= i;
				}
			}
		}
		if (GUI.Button(mRLevelSelect[6], mMainMenu) || mBackKeyDown)
		{
			// Cleared so that further OnGUI calls in the same frame do not act on the same press.
			mBackKeyDown = false;
			mState = MenuState.MainMenu;
		}
	}

	/// <summary>
	/// PlayerPrefs key "LevelAvailble" holds the number of unlocked levels; it is written as 1 on
	/// first use, so level 1 is always open. With a stored 3, levels 1 to 3 pass because level - 1
	/// &lt; 3.
	/// </summary>
	bool LevelAvailble(int level)
	{
		if (!PlayerPrefs.HasKey("LevelAvailble"))
		{
			PlayerPrefs.SetInt("LevelAvailble", 1);
		}
		if (level - 1 < PlayerPrefs.GetInt("LevelAvailble"))
		{
			return true;
		}

		return false;
	}

	void GUIOptions()
	{
		if (GUI.Button(mROptions[0], ((!Options.HighQuality)
				?(mLowQuality)
				:(mHighQuality))))
		{
			Options.HighQuality = !Options.HighQuality;
		}

		if (GUI.Button(mROptions[1], ((!Options.GuidesOn)
				?(mGuidesOff)
				:(mGuidesOn))))
		{
			Options.GuidesOn = !Options.GuidesOn;
		}
		if (GUI.Button(mROptions[2], mMainMenu) || mBackKeyDown)
		{
			mBackKeyDown = false;
			mState = MenuState.MainMenu;
		}
	}

	void Credits()
	{

		GUI.DrawTexture(mRCredits[0], mCreditsDisplay);

		if (GUI.Button(mRCredits[1], mMainMenu) || mBackKeyDown)
		{
			mBackKeyDown = false;
			mState = MenuState.MainMenu;
		}

	}

	void ShowHighScore()
	{
		int[] scores = HighScore.GetScores();

		// The achievement check runs once per menu load, not on every GUI call.
		if(!mCheckedAchievementScore)
		{
			AchievementSystem.CheckHighscoreAchievements();
			mCheckedAchievementScore = true;	
		}

		for (int i = 0; i < scores.Length; i++)
		{
			GUI.Label(mRHighscore[i], scores[i].ToString());
		}
		if (GUI.Button(mRHighscore[5], mMainMenu) || mBackKeyDown)
		{
			mBackKeyDown = false;
			mState = MenuState.MainMenu;
		}
	}

	void GUIIntro()
	{
		// The first image shows for 3.3 s, and the screen stays empty until the timer reaches
		// -1.9, after which the intro text appears. The bolt and continue image appear once the
		// logo timer reaches 4.4. After the bolt lands at y 0, the electricity overlay is drawn on
		// three of every four frames, giving a flicker.
		if (mIntroTimer > 0)
		{
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.Label(new Rect(0,0, Screen.width, Screen.height), mLannelia);
		}
		else
		{
			if (mIntroTimer > -1.9f)
			{
				return;
			}
		
			if (mIntroLogoTimer >= 1)
			{
				if (mIntroLogoTimer >= 4.4f)
				{
					GUI.Label(mIntroBoltRect, mIntroBolt);
					GUI.DrawTexture(mContinueRect, mContinue);
				}
			}

			GUI.Label(mIntroTextRect, mIntroText);

			if (mIntroBoltRect.y == 0)
			{
				if (Time.frameCount % 4 != 0)
				{
					GUI.Label(mIntroElecRect, mIntroElectricity);
				}
			}
		}
	}

	/// <summary>
	/// After the 1.9 s gap, mIntroLogoTimer climbs at triple speed to 1, which takes about a third
	/// of a second. It then climbs at normal speed to 4.4 and plays the text sound on crossing it.
	/// The bolt then slides down three screen heights per second until it is clamped at 0.
	/// </summary>
	void Intro()
	{
		
		if (Input.GetMouseButtonDown(0))
		{
			mState	= MenuState.ToMainMenu;
			mFadePlane.SetActiveRecursively(false);
		}
	
		
		mHardBackground.SetActiveRecursively(true);
		
		if (mIntroTimer > 0)
		{
			mIntroTimer -= Time.deltaTime;
		}
		else
		{
			mIntroTimer -= Time.deltaTime;

			if (mIntroTimer > -1.9f)
			{
				return;
			}
		
			if (mIntroLogoTimer >= 1)
			{
				if (mIntroLogoTimer < 4.4f)
				{
					mIntroLogoTimer += Time.deltaTime;
					if (mIntroLogoTimer >= 4.4f)
					{
						audio.PlayOneShot(mIntroTextAudio);
					}
				}
				else
				{
					mIntroBoltRect.y = Mathf.Min(mIntroBoltRect.y
							+ Time.deltaTime * Screen.height * 3
							, 0);
				}
			}

			if (mIntroLogoTimer < 1)
			{
				mIntroLogoTimer = Mathf.Min(mIntroLogoTimer + (Time.deltaTime * 3), 1.0f);
			}

			if (Input.GetMouseButtonDown(0))
			{
				if (mIntroTimer < -3)
				{
					mState	= MenuState.ToMainMenu;
					mFadePlane.SetActiveRecursively(false);
				}
			}

		}
	}

	void GUILoadLevel()
	{
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(0,0, Screen.width, Screen.height), "Loading...");
	}


	void Update()
	{
		if (mState == MenuState.Intro)
		{
			Intro();
		}
		if (mState == MenuState.ToMainMenu)
		{
			if (mFadeTimer >= 0)
			{
				Intro();
			}
		}

		if (mState == MenuState.ToMainMenu)
		{
			ToMainMenu();
		}

		if (mState == MenuState.LoadLevel)
		{
			// The stored operation keeps LoadLevelAsync from being started again while the scene
			// loads.
			if (mLoadOperation == null)
			{
				LoadLevel();
			}
		}

		// Sampled after the state updates and before this frame's OnGUI, so the back handlers see
		// only this frame's press.
		mBackKeyDown = Input.GetKeyDown(KeyCode.Escape);
	}

	/// <summary>
	/// A two-phase fade through the plane's tint alpha. mFadeTimer goes from 0 to 1 as the plane
	/// turns opaque black, then is set to -1 and the hard background is hidden. It then climbs back
	/// to 0 with alpha = |timer|, fading the plane out before the state becomes MainMenu, about two
	/// seconds in all.
	/// </summary>
	void ToMainMenu()
	{
		float alpha 	= 0f;

		mFadePlane.SetActiveRecursively(true);

		mPlayedIntro	= true;

		if (mFadeTimer >= 0)
		{
			mFadeTimer +=Time.deltaTime;
			alpha = Mathf.Clamp(mFadeTimer, 0, 1);
			if (mFadeTimer >= 1)
			{
				mFadeTimer	 = -1;
				mHardBackground.SetActiveRecursively(false);
			}
		}
		else
		{
			mFadeTimer +=Time.deltaTime;
			alpha = Mathf.Abs(mFadeTimer);
			if (mFadeTimer >= 0)
			{
				mFadePlane.SetActiveRecursively(false);
				mState		= MenuState.MainMenu;
			}
		}

		mFadePlane.renderer.material.SetColor("_TintColor", new Color(0, 0, 0, alpha));
	}

	void LoadLevel()
	{
		mHardBackground.SetActiveRecursively(true);
		if (mLevel == -1)
		{
			mLoadOperation	= Application.LoadLevelAsync("EndlessLevel");
		}
		else
		{
			// The scene name is built by concatenation, so level 3 loads "Level03".
			mLoadOperation	= Application.LoadLevelAsync("Level0" + mLevel);
		}
	}
}
