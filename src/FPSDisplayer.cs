/*
 * Shows frames per second from the last frame's deltaTime, refreshed about every half second.
 */
using UnityEngine;

public class FPSDisplayer : MonoBehaviour {
	public GUIText mText;

	private float mUpdateTimer;

	void Start () {
		mText.enabled = true;
	}

	void Update () {
		mUpdateTimer -= Time.deltaTime;
		if(mUpdateTimer <= 0){
			mText.text = (1/Time.deltaTime).ToString();
			mUpdateTimer += 0.5f;
		}
	}
}
