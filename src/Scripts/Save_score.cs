/*
 * Keeps the player's progress and the running level's state in one component, loading the progress
 * from PlayerPrefs in Awake and writing it back through save_on_android. Awake first seeds a fresh
 * profile, spotted by a missing current_lvl key, and then reads every stored key, so the loaded
 * fields' initializers never survive. It also subscribes to Unibiller's purchase event, which
 * OnDestroy undoes, and completed purchases either add money or set PlayerPrefs entries.
 */
using UnityEngine;

public class Save_score : MonoBehaviour
{
	public int Money;
	public int current_lvl = 1;
	public int SelectedCar = 1;
	public int PlayArea = 1;
	public string LicensePlate = "";
	public int TotalFinishedLevels;
	public int TotalLevelsPlayed;
	public int TotalUsedLevelSkip;
	public int StarsCollectedForFreeSpin;

	// The running level's
	public bool Pause;
	public Vector3 CarVel;
	public bool level_comp;
	public bool level_failed;
	public bool FlashBackUsed;
	public int StarsCollected;
	public int TotalStars;

	public string MoreGamesURL = "https://play.google.com/store/search?q=car%20parking&c=apps";

	void Awake()
	{
		if (!PlayerPrefs.HasKey("current_lvl"))
		{
			// Fresh profile: level 1, car 1, and car 1 is marked for its first save (CarUserControl.Start)
			current_lvl = 1;
			SelectedCar = 1;
			PlayArea = 1;
			PlayerPrefs.SetInt("Car_" + SelectedCar + "_FirstSave", 1);
			save_on_android();
		}

		// The fresh-profile branch has written these keys just before, so a new player reads back
		// level 1, car 1 and area 1 rather than 0.
		Money = PlayerPrefs.GetInt("Money");
		current_lvl = PlayerPrefs.GetInt("current_lvl");
		SelectedCar = PlayerPrefs.GetInt("SelectedCar");
		PlayArea = PlayerPrefs.GetInt("PlayArea");
		LicensePlate = PlayerPrefs.GetString("LicensePlate");
		TotalFinishedLevels = PlayerPrefs.GetInt("TotalFinishedLevels");
		TotalLevelsPlayed = PlayerPrefs.GetInt("TotalLevelsPlayed");
		TotalUsedLevelSkip = PlayerPrefs.GetInt("TotalUsedLevelSkip");
		StarsCollectedForFreeSpin = PlayerPrefs.GetInt("StarsCollectedForFreeSpin");

		Unibiller.onPurchaseComplete += OnPurchaseComplete;
	}

	void OnDestroy()
	{
		Unibiller.onPurchaseComplete -= OnPurchaseComplete;
	}

	public void save_on_android()
	{
		// Stores only the profile fields; none of the running level's fields are written here.
		PlayerPrefs.SetInt("Money", Money);
		PlayerPrefs.SetInt("current_lvl", current_lvl);
		PlayerPrefs.SetInt("SelectedCar", SelectedCar);
		PlayerPrefs.SetInt("PlayArea", PlayArea);
		PlayerPrefs.SetString("LicensePlate", LicensePlate);
		PlayerPrefs.SetInt("TotalFinishedLevels", TotalFinishedLevels);
		PlayerPrefs.SetInt("TotalLevelsPlayed", TotalLevelsPlayed);
		PlayerPrefs.SetInt("TotalUsedLevelSkip", TotalUsedLevelSkip);
		PlayerPrefs.SetInt("StarsCollectedForFreeSpin", StarsCollectedForFreeSpin);
	}

	public void AddMoney(int Amount)
	{
		// Saves at once, so money changed through this method is persisted immediately.
		Money += Amount;
		save_on_android();
	}

	public void more_games_fun()
	{
		Application.OpenURL(MoreGamesURL);
	}

	// Goods of a completed purchase (ShopScript sets "salecoins" before buying a money pack)
	void OnPurchaseComplete(string id)
	{
		if (id == "pack_1" || id == "pack_2" || id == "pack_3" || id == "pack_4")
		{
			// The amount comes from PlayerPrefs rather than the id, so all four packs add whatever
			// salecoins holds at that moment.
			AddMoney(PlayerPrefs.GetInt("salecoins"));
		}
		if (id == "pack_5")
		{
			PlayerPrefs.SetInt("CasinoSpin", PlayerPrefs.GetInt("CasinoSpin") + 1);
		}
		if (id == "pack_6")
		{
			PlayerPrefs.SetInt("IAP_InstantCarUnlock", PlayerPrefs.GetInt("IAP_InstantCarUnlock") + 1);
		}
		if (id == "pack_7")
		{
			PlayerPrefs.SetInt("IAP_LoseCops", PlayerPrefs.GetInt("IAP_LoseCops") + 1);
		}
		if (id == "pack_8")
		{
			PlayerPrefs.SetInt("DisableAds", 1);
		}
	}
}
