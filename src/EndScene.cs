/*
 * Plays a sound effect and fades in a plane, then loops the audio, slides a credits texture in
 * from the right and returns to the main menu on a click. Clicks count only after mMinWaitTime has
 * run out.
 */
using UnityEngine;

public class EndScene : MonoBehaviour
{
    #region Variables
    public float mMinWaitTime = 3.5f;
    public AudioClip mEffect;
    public Texture mCredits;
    public GameObject mFadePlane;
    Rect mCreditRect;
    private bool mGUIInitiated = false;
    #endregion
    
    #region Defaults
    void Start()
    {
		audio.PlayOneShot(mEffect);
		// The credits start two screen widths to the right.
		mCreditRect = new Rect(Screen.width * 2, 0, Screen.width, Screen.height);
    }
    
    void Update()
    {
	    if(mMinWaitTime > 0)
	    {
			mMinWaitTime -= Time.deltaTime;
		    if(audio.isPlaying == false)
		    {
			    // Alpha is 1 - clamp(timer, 0.7, 1): it stays 0 while the timer is at 1 or above
			    // and reaches 0.3 at 0.7. While the effect is still playing, the alpha is updated
			    // only while it is below 0.3.
			    mFadePlane.renderer.material.SetColor("_TintColor", new Color(0, 0, 0, 1.0f - Mathf.Clamp(mMinWaitTime, 0.7f, 1)));
		    }
		    else
		    {
			    if(mFadePlane.renderer.material.GetColor("_TintColor").a < 0.3f)
			    	mFadePlane.renderer.material.SetColor("_TintColor", new Color(0, 0, 0, 1.0f - Mathf.Clamp(mMinWaitTime, 0.7f, 1)));
		    }
	    }
		else if(Input.GetMouseButtonDown(0))
		{
			MenuManager.PlayMenuMusic = false;
			
			Application.LoadLevel("MainMenu");
		}
		else if(audio.isPlaying == false)
		{
			audio.Play();
		}
		else if(mCreditRect.x > 0)
		{
			// The credits move 40% of the screen width per second, so covering two widths takes 5
			// s.
			mCreditRect.x -= Time.deltaTime * Screen.width * 0.4f;
			
			if(mCreditRect.x <= 0)
				mCreditRect.x = 0;
		}
    }
    
    void OnGUI()
    {
    	if(!mGUIInitiated)
    	{
    		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
    	}
    	GUI.DrawTexture(mCreditRect, mCredits);
    }
    #endregion
}
