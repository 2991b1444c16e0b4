/*
 * Shows comic textures as a strip the player drags sideways while the game is paused. Update moves
 * only the first panel's rect by the scaled mouse drag and places the others after it. OnGUI draws
 * the panels and, once the last panel is reached, a continue button. DisableComic clears the
 * shared GameLogic pause and comic flags and deactivates the object.
 */
using UnityEngine;

public class ComicPage : MonoBehaviour {
	public Texture[] mComics;
	public Texture mContinue;
	public float mMoveSense = 0.05f;
	
	private Vector3 mPrevPos;
	private Rect[] mComicRect;
	private Rect mButtonRect;
	private bool mShowButton = false;
	private int mCurrentComic;
	
	void Start() {
		if(mComics.Length == 0){
			DisableComic();
			return;
		}
		mPrevPos = Input.mousePosition;
		GameLogic.IsPaused = true;
		mButtonRect = new Rect(Screen.width/5*4, 0, Screen.width/5, Screen.height/5);
		mComicRect = new Rect[mComics.Length];
		for(int i = 0; i < mComicRect.Length; i++){
			// Each panel is two screen heights wide, so at height 480 the panels start at x 0, 960
			// and 1920.
			mComicRect[i] = new Rect(i * Screen.height*2, 0, Screen.height * 2, Screen.height);
		}
		renderer.material.mainTexture = mComics[mCurrentComic];
	}
	
	
	void Update () {
		if(!GameLogic.IsComic){
			DisableComic();
			return;
		}
		if(!mShowButton && mComicRect[0].x <= mComicRect[0].width * (mComicRect.Length-1) * -1){
			mShowButton = true;
		}
		if(!GameLogic.IsPaused){
			DisableComic();
			return;
		}
		if(!Input.GetMouseButton(0)) return;
		// Starting from the press point keeps a new drag from jumping by the distance moved since
		// the last one.
		if(Input.GetMouseButtonDown(0)){
			mPrevPos = Input.mousePosition;
		}
		Vector3 movePos = Input.mousePosition - mPrevPos;
		mPrevPos = Input.mousePosition;
		movePos *= mMoveSense;
		mComicRect[0].x += movePos.x;
		mComicRect[0].x = Mathf.Clamp(mComicRect[0].x, -mComicRect[0].width * (mComicRect.Length-1) * 1.2f, 0);
		
		for(int i = 1; i < mComicRect.Length; i++){
			mComicRect[i].x = mComicRect[0].x + (i * mComicRect[i].width);
		}
	}
	
	void OnGUI(){
		for(int i = 0; i < mComicRect.Length; i++){
			GUI.DrawTexture(mComicRect[i], mComics[i]);
		}
		if(mShowButton){
			if(GUI.Button(mButtonRect, mContinue)){
				DisableComic();
			}
		}
	}
	
	void DisableComic(){
		if(!gameObject.active) return;
		GameLogic.IsPaused = false;
		GameLogic.IsComic = false;
		gameObject.SetActiveRecursively(false);
	}
}
