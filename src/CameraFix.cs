/*
 * Calls the linked sprite manager's PreRender just before this camera renders each frame.
 */
using UnityEngine;

public class CameraFix : MonoBehaviour
{
	public LinkedSpriteManager mManager;
	
	void OnPreRender()
	{
		mManager.PreRender();
	}
}
