/*
 * Spawns four heart sprites in a row and sets their frames from HP and shield. The frames update
 * on each SetHP or SetShield call and once on the first LateUpdate.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {
	public GameObject mHeart;
	
	private SpriteAnimation[] mHearts;
	private int mHP = 4;
	private int mShield;
	private bool mInitiated = false;
	
	void Awake(){
		mHearts = new SpriteAnimation[4];
		float scale = mHeart.GetComponent<SpriteAnimation>().mScaleX;
		for(int i = 0; i < mHearts.Length; i++){
			mHearts[i] = (Instantiate(mHeart, new Vector3(i * scale, 6, 0), Quaternion.identity) as GameObject).GetComponent<SpriteAnimation>();
		}
	}
	
	void LateUpdate () {
		if(!mInitiated){
			mInitiated = true;
			SetGUI();
		}
	}
	
	public void SetHP(int hp){
		mHP = hp;
		SetGUI();
	}
	public void SetShield(int shield){
		mShield = shield;
		SetGUI();
	}
	
	void SetGUI(){
		for(int i = 0; i < mHearts.Length; i++){
			// Heart i gets frame 3 when HP and shield both reach it, 2 for HP only, 1 for shield
			// only and 0 otherwise, so HP 3 with shield 1 gives 3, 2, 2, 0.
			if(mHP >= i+1 && mShield >= i+1){
				mHearts[i].SetFrame(3);
				continue;
			}
			if(mHP >= i+1){
				mHearts[i].SetFrame(2);
				continue;
			}
			if(mShield >= i+1){
				mHearts[i].SetFrame(1);
				continue;
			}
			mHearts[i].SetFrame(0);
		}
	}
}
