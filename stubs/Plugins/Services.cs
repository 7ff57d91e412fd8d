// Stand-ins for outside services the game calls: Unity Ads, Unibill (billing), Google Analytics and house ads.
// None reaches a server. The billing answers unpaid: nothing is bought unless a test's own call sets AnswerPaid.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isInitialized;

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
		}
	}
}

public static class vg_interstitial
{
	public static string unityAdsid = "0";
}

public static class UnityAdsHelper
{
	// Shows the video ad (here: logs it) and reports it finished.
	public static void ShowAd(string zone, Action onFinished)
	{
		Debug.Log("[ad] video ad played");
		if (onFinished != null)
		{
			onFinished();
		}
	}
}

public static class Unibiller
{
	public static bool AnswerPaid;
	public static event Action<string> onPurchaseComplete;

	public static void initiatePurchase(string id, string payload)
	{
		if (!AnswerPaid)
		{
			Debug.Log("[billing] " + id + ": not paid");
			return;
		}
		Debug.Log("[billing] " + id + ": paid");
		if (onPurchaseComplete != null)
		{
			onPurchaseComplete(id);
		}
	}
}

public class Analytics
{
	public static Analytics gua = new Analytics();

	public void sendEventHit(string category, string action, string label, int value)
	{
		Debug.Log("[analytics] " + category + " " + action);
	}
}

public class houseadnew : MonoBehaviour
{
	public void StartAds()
	{
		Debug.Log("[house ad] shown");
	}
}
