/*
 * At Start, gives the attached camera a depth texture, but only if its depth mode is still None.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {

	void Start()
	{
		Set ();
	}

	void Set()
	{
		if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
		{
			//Enable Depth in Forward Mode
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
