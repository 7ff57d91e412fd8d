using UnityEngine;

namespace WelnoliaLoadingScreen
{
	public class LoadingScreen : MonoBehaviour
	{
		public static LoadingScreen Instance;
		public GameObject LoadingPanel;

		void Awake()
		{
			Instance = this;
		}

		// n: 0 closes the loading screen, 1 opens it, 2 opens it and loads the scene numbered by LoadSceneNumber
		public void OpenClose(int n)
		{
			if (LoadingPanel != null)
			{
				LoadingPanel.SetActive(n != 0);
			}
			if (n == 2)
			{
				Application.LoadLevel(PlayerPrefs.GetInt("LoadSceneNumber"));
			}
		}

		// Shows the loading screen while the video ad plays, then hides it and calls back
		public void LoadFake(System.Action callback)
		{
			OpenClose(1);
			if (VideoAdHandler.instance == null)
			{
				FakeDone(callback);
				return;
			}
			VideoAdHandler.instance.ShowAdvertisement(delegate { FakeDone(callback); });
		}

		void FakeDone(System.Action callback)
		{
			OpenClose(0);
			if (callback != null)
			{
				callback();
			}
		}
	}
}
