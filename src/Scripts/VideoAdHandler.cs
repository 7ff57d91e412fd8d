/*
 * Keeps a static instance that survives scene loads, initializes Unity Ads on Start, and runs the
 * callback passed to ShowAdvertisement once the ad helper reports that the video is done.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class VideoAdHandler : MonoBehaviour
{
	public static VideoAdHandler instance;

	void OnEnable()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void Start()
	{
		Advertisement.Initialize (vg_interstitial.unityAdsid, false);
	}

	System.Action callBack;

	public void ShowAdvertisement(System.Action cb)
	{
		callBack = cb;
		UnityAdsHelper.ShowAd (null,OnVideoCompleted);
	}

	void OnVideoCompleted()
	{
		callBack.Invoke ();
	}


}
