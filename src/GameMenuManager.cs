/*
 * Runs the in-level menu as a state machine over GameMenuState: comic, guide pages, play, pause
 * menu, level cleared, level failed and high scores. Other code switches the state through the
 * public methods. Update keeps GameLogic paused in every state but Inactive. OnGUI draws the
 * buttons for the current state, which load the main menu, retry, advance or resume play. The kill
 * score is also kept here, shown during play and ranked on the high-score table.
 */
using UnityEngine;

public class GameMenuManager : MonoBehaviour {
	public Font mFont;
	public Texture mMenu;
	public Texture mBack;
	public Texture mMainMenu;
	public Texture mLevelClear;
	public Texture mRetry;
	
	private GuidePage[] mGuides;
	private int mCurrentGuide;
	private Rect mInactiveRect;
	private Rect mGMMainMenu;
	private Rect mGMRetry;
	private Rect mGMBack;
	private Rect mLCRect;
	private Rect mLFMainMenu;
	private Rect mLFRetry;
	private Rect mHSMainMenu;
	private Rect mHSRetry;
	private Rect mHSScore;
	private float mHSHeight;
	private int[] mHighScores;
	private Rect mKillRect;
	private int mKillCounter = 0;
	private int mNewHighScore = -1;
	private bool mInitiated = false;
	private bool mSwitchedState = false;
	void Start(){
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Guide");
		mGuides = new GuidePage[gos.Length];
		// Guide i is the first tagged object whose name contains the text of i, so the order pages
		// appear in comes from their names, not from the search order; an index with no match
		// stays null.
		for(int i = 0; i < mGuides.Length; i++){
			foreach(GameObject go in gos){
				if(go.name.Contains(i.ToString())){
					mGuides[i] = go.GetComponent<GuidePage>();
					break;
				}
			}
		}
		// Every rect is a fraction of the screen, so at 800x480 the resume-menu button sits at x
		// 600 and is 200 by 96.
		mInactiveRect = new Rect(Screen.width - Screen.width/4, 0, Screen.width/4, Screen.height/5);
		mGMMainMenu = new Rect(0, Screen.height/5, Screen.width/4, Screen.height/5);
		mGMRetry = new Rect(0, Screen.height/5*2, Screen.width/4, Screen.height/5);
		mGMBack = new Rect(Screen.width/2 - Screen.width/8, Screen.height/2 -  Screen.height/10, Screen.width/4, Screen.height/5);
		mLCRect = new Rect(0, 0, Screen.width, Screen.height);
		mLFMainMenu = new Rect(0, Screen.height/5, Screen.width/4, Screen.height/5);
		mLFRetry = new Rect(Screen.width/2 - Screen.width/8, Screen.height/2 -  Screen.height/10, Screen.width/4, Screen.height/5);
		mHSMainMenu = new Rect(0, Screen.height/5, Screen.width/4, Screen.height/5);
		mHSRetry = new Rect(20, Screen.height/5*4, Screen.width - 40, Screen.height/5);
		// Each high-score row is a seventh of the screen high, and GUIHighScore moves the single
		// mHSScore rect down by this amount per row.
		mHSHeight = Screen.height / 7;
		mHSScore = new Rect(0, 0, Screen.width, mHSHeight);
		mKillRect = new Rect(0, 0, Screen.width, Screen.height/10);
	}
	
	/// <summary>
	/// Play starts in Comic, and Update moves on to Guide once the comic has lifted the pause.
	/// </summary>
	private GameMenuState mState = GameMenuState.Comic;
	
	void Update () {
		if(mState == GameMenuState.Comic && !GameLogic.IsPaused){
			mState = GameMenuState.Guide;
		}
		if(mState != GameMenuState.Inactive && !GameLogic.IsPaused){
			GameLogic.IsPaused = true;
		}
		// GameLogic.NextLevel is called on every frame that this state lasts.
		if(mState == GameMenuState.NextLevel){
			GameLogic.NextLevel();
		}
		// OnGUI can run several times in one frame while GetKeyDown stays true, so this flag,
		// cleared once per frame, stops a single Menu press from opening the menu and closing it
		// again.
		mSwitchedState = false;
	}
	
	public void GameMenu(){
		mState = GameMenuState.GameMenu;
	}
	
	public void LevelCleared(){
		mState = GameMenuState.LevelCleared;
	}
	
	public void LevelFailed(){
		mState = GameMenuState.LevelFailed;
	}
	public void LevelFailed(int score){
		// The returned index of the new entry is kept so that GUIHighScore can mark that row.
		mNewHighScore = HighScore.CheckNewHighScore(mKillCounter);
		mHighScores = HighScore.GetScores();
		mState = GameMenuState.HighScore;
	}
	
	void OnGUI(){
		if(!mInitiated){
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.font = mFont;
			mInitiated = true;
		}
		switch(mState){
		case GameMenuState.Inactive:
			GUIInactive();
			AdMobAndroidAdapter.HideAd();
			// The skybox is drawn during play, and menu states switch to a solid clear colour.
			Camera.main.clearFlags = CameraClearFlags.Skybox;
			break;
		case GameMenuState.GameMenu:
			GUIGameMenu();
			AdMobAndroidAdapter.ShowAd();
			Camera.main.clearFlags = CameraClearFlags.SolidColor;
			break;
		case GameMenuState.LevelCleared:
			GUILevelCleared();
			AdMobAndroidAdapter.ShowAd();
			break;
		case GameMenuState.LevelFailed:
			GUILevelFailed();
			AdMobAndroidAdapter.ShowAd();
			break;
		case GameMenuState.Guide:
			GUIGuide();
			break;
		case GameMenuState.HighScore:
			GUIHighScore();
			break;
		}
	}
	
	private void GUIInactive(){
		if(!mSwitchedState){
			if(GUI.Button(mInactiveRect, mMenu) || Input.GetKeyDown(KeyCode.Menu)){
				mState = GameMenuState.GameMenu;
				mSwitchedState = true;
			}
		}
		if(mKillCounter != 0){
			GUI.Label(mKillRect, mKillCounter.ToString());
		}
	}
	
	private void GUIGameMenu(){
		if(GUI.Button(mGMMainMenu, mMainMenu)){
			MenuManager.PlayMenuMusic = true;
			Application.LoadLevel("MainMenu");
		}
		if(GUI.Button(mGMRetry, mRetry)){
			GameLogic.RetryLevel();
		}
		if(!mSwitchedState){
			if(GUI.Button(mGMBack, mBack) || Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape)){
				mState = GameMenuState.Inactive;
				GameLogic.IsPaused = false;
				mSwitchedState = true;
			}
		}
	}
	
	private void GUILevelCleared(){
		if(GUI.Button(mLCRect, mLevelClear)){
			mState = GameMenuState.NextLevel;
		}
	}
	
	private void GUILevelFailed(){
		if(GUI.Button(mLFMainMenu, mMainMenu)){
			MenuManager.PlayMenuMusic = true;
			Application.LoadLevel("MainMenu");
		}
		if(GUI.Button(mLFRetry, mRetry)){
			GameLogic.RetryLevel();
		}
	}
	
	private void GUIGuide(){
		// A level without guide pages goes straight to play, as with the guides off.
		if(!Options.GuidesOn || mGuides.Length == 0){
			// The guide pages are deactivated and their components destroyed before play resumes.
			for(int i = 0; i < mGuides.Length; i++){
				mGuides[i].Deactivate();
				Destroy(mGuides[i]);
			}
			mState = GameMenuState.Inactive;
			GameLogic.IsPaused = false;
			GameLogic.IsComic = false;
			GameLogic.ToGame();
		} else {
			GameLogic.IsComic = true;
			// Each page is activated once and reports mDeactivated when finished, which moves on
			// to the next; after the last page, play resumes as in the branch above.
			if(!mGuides[mCurrentGuide].mActivated){
				mGuides[mCurrentGuide].Activate();
			}
			if(mGuides[mCurrentGuide].mDeactivated){
				mCurrentGuide++;
				if(mCurrentGuide >= mGuides.Length){
					for(int i = 0; i < mGuides.Length; i++){
						Destroy(mGuides[i]);
					}
					mState = GameMenuState.Inactive;
					GameLogic.IsPaused = false;
					GameLogic.IsComic = false;
					GameLogic.ToGame();
				}
			}
		}
	}
	
	private void GUIHighScore(){
		if(GUI.Button(mHSMainMenu, mMainMenu)){
			MenuManager.PlayMenuMusic = true;
			Application.LoadLevel("MainMenu");
		}
		if(GUI.Button(mHSRetry, mRetry)){
			GameLogic.RetryLevel();
		}
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		for(int i = 0; i < mHighScores.Length; i++){
			mHSScore.y = i* mHSHeight;
			// mNewHighScore starts at -1, which matches no row, so nothing is marked unless the
			// score made the table.
			if(i == mNewHighScore){
				GUI.Label(mHSScore,">>> "+mHighScores[i].ToString()+" <<<");
				continue;
			}
			GUI.Label(mHSScore, mHighScores[i].ToString());
		}
	}
	
	public void IncreaseKill(int score){
		int oldScore = mKillCounter;
		mKillCounter += score;
		// One achievement check runs for each 25000 mark crossed, so going from 24000 to 51000
		// crosses 25000 and 50000 and runs two checks.
		for(int i = 1; i <= 4; i++){
			if(oldScore < 25000 * i && mKillCounter >= 25000 * i){
				AchievementSystem.CheckHighscoreAchievements();	
			}
		}
	}
}
