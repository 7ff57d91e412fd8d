/*
 * Drives the game's menus and side features through typed commands: the pause menu, shop and
 * billing, casino, daily bonus, tutorial, garage, level finish, money format, settings, save round
 * trip, fake loading and reload. Each test acts with commands such as tap, hold, touch, wait, key
 * and level, then checks shown objects, label texts, PlayerPrefs values and Save_score fields. Out
 * returns what its commands logged, so host requests such as scene loads, URLs, billing answers
 * and analytics are checked as text. Prefs set before "level n" are read by the freshly loaded
 * level; prefs set later act on the running one.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using WelnoliaLoadingScreen;
using Xunit;

public class MenuTests : Play
{
	/// <summary>
	/// activeSelf is the object's own flag, so an object switched on under a hidden parent still
	/// counts as shown.
	/// </summary>
	static bool Shown(string name) => Find(name).activeSelf;
	/// <summary>
	/// Name of the widget's texture, or null when it has none.
	/// </summary>
	static string Texture(string name) => Find(name).GetComponent<UITexture>().mainTexture?.name;
	static int Pref(string key) => PlayerPrefs.GetInt(key);
	static int Today => DateTime.Now.DayOfYear;
	/// <summary>
	/// Days are compared as day-of-year numbers, 1 to 366, so DaysAgo wraps at New Year: on 2
	/// January, DaysAgo(3) is 364 when the year before is not a leap year.
	/// </summary>
	static int DaysAgo(int n) => DateTime.Now.AddDays(-n).DayOfYear;
	/// <summary>
	/// Holds one finger at (200, y) for the given seconds and then lifts it; the tests use it to
	/// move the character on foot, with y choosing the direction.
	/// </summary>
	void Walk(string y, string seconds) => Do("touch 200 " + y, "wait " + seconds, "untouch");

	[Fact]
	public void PauseMenuResumesAndLeadsToSettingsMoreGamesReplaySkipMenusAndQuit()
	{
		Started();
		Do("hold GasButton", "wait 1", "let GasButton");
		// Kept for after resume: pausing zeroes the velocity, and resuming must restore this same
		// vector.
		Vector3 v = Main.TempCar.rigidbody.velocity;
		Do("tap PauseButton", "wait 1");
		Assert.True(Shown("PauseMenu"));
		Assert.Equal(Vector3.zero, Main.TempCar.rigidbody.velocity);
		Do("tap Resume_btn");
		Assert.False(Shown("PauseMenu"));
		Assert.Equal(v, Main.TempCar.rigidbody.velocity);
		Do("key Escape", "tap Settings_btn");
		Assert.True(Shown("PauseMenu/SettingsMenu"));
		Do("tap DoneButton");
		Assert.False(Shown("PauseMenu/SettingsMenu"));
		Assert.Contains("[host] open URL " + Saves.MoreGamesURL, Out("tap more_btn"));
		Assert.Contains("[host] loading Level anew", Out("tap replay_btn"));
		Do("wait 6", "key Escape", "tap Skip_btn");
		Assert.True(Shown("PauseMenu/AYS"));
		Assert.Contains("[host] loading Level anew", Out("tap AYS_Yes"));
		// Skipping level 1 after the AYS confirmation stores level 2 as current and counts one
		// used skip.
		Assert.Equal(2, Pref("current_lvl"));
		Assert.Equal(1, Saves.TotalUsedLevelSkip);
		Do("wait 6", "key Escape");
		Assert.Contains("[host] scene 2 requested", Out("tap select_btn"));
		// After the select button sets Game.Ended, the menu's other buttons are still tapped, and
		// each still logs its own request.
		Assert.True(Game.Ended);
		Assert.Contains("[host] scene 1 requested", Out("tap customize_btn"));
		Assert.Contains("[host] quit", Out("tap Quit_btn"));
	}

	[Fact]
	public void ShopShowsCountsAndMoneySendsEachBuyToTheBillingAndCloses()
	{
		// These are set before the level loads, so the shop's labels start from these counts.
		PlayerPrefs.SetInt("Money", 1500);
		PlayerPrefs.SetInt("IAP_LoseCops", 2);
		PlayerPrefs.SetInt("IAP_InstantCarUnlock", 1);
		Do("level 1");
		Started();
		Do("tap ShopButton");
		Assert.True(Shown("NGUI_Shop") && Saves.Pause);
		// Expected labels of Item1 to Item8: the lose-cops count, spins, instant unlocks, the ads
		// state, then the money four times. The spin count is read from the prefs because the test
		// sets none.
		string[] before = { "2", Pref("CasinoSpin").ToString(), "1", "Ads Enabled", "1.500", "1.500", "1.500", "1.500" };
		// Buy number i is billed as pack_i, so MoneyPack_1 is pack_1 and NoAds is pack_8; this
		// order is independent of the Item numbering above.
		string[] buys = { "MoneyPack_1", "MoneyPack_2", "MoneyPack_3", "MoneyPack_4", "Spins", "InstantUnlock", "LoseCops", "NoAds" };
		string log = Out(buys.Select(b => "tap Shop_Buy" + b).ToArray());
		for (int i = 1; i <= 8; i++)
		{
			// Billing answers unpaid unless Unibiller.AnswerPaid is set, so every label keeps its
			// earlier value and the money stays at 1500.
			Assert.Contains("[billing] pack_" + i + ": not paid", log);
			Assert.Equal(before[i - 1], Label("Item" + i + "Ammount"));
		}
		Assert.Equal(1500, Saves.Money);
		Assert.Equal("1.500", Label("MoneyLabel"));
		Do("tap Resume_btn");
		Assert.False(Shown("NGUI_Shop") || Saves.Pause);
		// Three ways out of the shop are checked: Resume, Back after opening the shop from the
		// pause menu, and Escape. Each must also lift the pause.
		Do("tap PauseButton", "tap OpenShop_btn");
		Assert.True(Shown("NGUI_Shop") && !Shown("PauseMenu"));
		Do("tap BackButton");
		Assert.False(Shown("NGUI_Shop") || Saves.Pause);
		Do("tap ShopButton", "key Escape");
		Assert.False(Shown("NGUI_Shop") || Saves.Pause);
	}

	[Fact]
	public void CasinoSpinsOnceAndPaysThePieceWhereItStops()
	{
		Do("level 2");
		Started();
		// Walking 3.3 s at y 50 from the level's start brings the character into the casino, which
		// pauses the game.
		Walk("50", "3.3");
		Assert.True(Shown("NGUI_CasinoScreen") && Saves.Pause);
		Assert.Equal("3", Label("SpinsLeft"));
		Do("tap SpinNow_Btn", "wait 1", "tap SpinNow_Btn"); // the second tap, while it spins, takes no spin
		Assert.Equal("2", Label("SpinsLeft"));
		Assert.Equal(2, Pref("CasinoSpin"));
		// Polls for up to 25 s until the spin's result text appears.
		for (int s = 0; s < 25 && Label("WinText") == ""; s++) Do("wait 1");
		// Single throws unless exactly one piece is lit.
		int lit = Enumerable.Range(1, 10).Single(i => Shown("LightPiece_" + i));
		// Payout for pieces 1 to 10. Money starts at 0, so the balance equals the payout: piece 7
		// pays 5000, and pieces 2 and 5 pay 0.
		int[] coins = { 1500, 0, 500, 250, 0, 1000, 5000, 500, 250, 2000 };
		Assert.Equal(coins[lit - 1], Saves.Money);
		Assert.Equal(coins[lit - 1], Pref("Money"));
		// Pieces 5 and 10 also give an instant unlock, and piece 2 gives a lose-cops item, so
		// piece 10 yields 2000 plus an unlock.
		Assert.Equal(lit == 5 || lit == 10 ? 1 : 0, Pref("IAP_InstantCarUnlock"));
		Assert.Equal(lit == 2 ? 1 : 0, Pref("IAP_LoseCops"));
		Do("tap ExitCasino_Btn");
		Assert.False(Shown("NGUI_CasinoScreen") || Saves.Pause);
	}

	[Fact]
	public void DailyBonusGivesTheDaysRewardAndATapClosesIt()
	{
		// FirstDay is three days back and two rewards have been taken, so the third is due: it
		// pays 1000, shows Check_3 and raises DailyReward to 3.
		PlayerPrefs.SetInt("FirstDay", DaysAgo(3));
		PlayerPrefs.SetInt("DailyReward", 2);
		Do("level 1", "wait 0.1");
		Assert.True(Shown("DailyBonus"));
		Assert.Equal("Check_3", Texture("DailyBonus/background"));
		Assert.Equal(1000, Saves.Money);
		Assert.Equal(1000, Pref("Money"));
		Assert.Equal(3, Pref("DailyReward"));
		Assert.Contains("[analytics] DailyBonus 3", Out("touch 640 360", "untouch"));
		// The tap removes the bonus object itself, so Find returns null instead of an inactive
		// object.
		Assert.Null(Find("DailyBonus"));
	}

	[Fact]
	public void TutorialRunsItsScreensToTheEndAndCanBeSkipped()
	{
		Do("wait 6");
		Assert.True(Shown("Screen_1") && Saves.Pause);
		for (int s = 2; s <= 6; s++)
		{
			Do("tap NextTutorialScreen_Btn");
			Assert.True(Shown("Screen_" + s));
		}
		TutorialScript tutorial = Find("UI Root").GetComponent<TutorialScript>();
		Do("tap NextTutorialScreen_Btn");
		// After screen 6 the tutorial waits on hold, unpaused, until something calls
		// NextTutorialScreen.
		Assert.True(tutorial.TutorialOnHold && !Saves.Pause);
		tutorial.NextTutorialScreen(7); // the trigger that nothing in the game calls
		Assert.True(Shown("Screen_7"));
		Do("wait 0.1");
		Assert.True(Shown("Screen_8"));
		// With an instant unlock stored, the first tap on the picklocking screen opens the lock,
		// so one left_btn tap reaches Screen_9.
		PlayerPrefs.SetInt("IAP_InstantCarUnlock", 1);
		Do("tap NextTutorialScreen_Btn", "tap EE_Vehicle");
		Walk("250", "2");
		Do("tap EE_Vehicle", "tap left_btn");
		Assert.True(Shown("Screen_9"));
		// Like the direct call with 7 that showed Screen_7, this asks for screen 11; the next tap
		// after it closes the tutorial and records it as finished.
		Do("call UI Root.NextTutorialScreen 11", "tap NextTutorialScreen_Btn");
		Assert.False(Shown("NGUI_Tutorial"));
		Assert.Equal(1, Pref("TutorialFinished"));
		// Cleared so that the reloaded level runs the tutorial again, this time to be skipped.
		PlayerPrefs.SetInt("TutorialFinished", 0);
		Do("level 1", "wait 6");
		Assert.True(Shown("NGUI_Tutorial"));
		Do("tap SkipTutorial_Btn");
		Assert.False(Shown("NGUI_Tutorial") || Saves.Pause);
		Assert.Equal(1, Pref("TutorialFinished"));
	}

	[Fact]
	public void GarageShowsItsScreenAndCameraPausedAndIsLeftAgain()
	{
		Do("level 2");
		Started();
		// Walking 7.6 s at y 250 takes the character into the garage.
		Walk("250", "7.6");
		AutoCam cam = Find("Car Camera Rig1").GetComponent<AutoCam>();
		Assert.True(Shown("GarageScreen") && Saves.Pause && cam.enabled);
		// AutoCam copies its target's position onto the rig every LateUpdate, so the rig sits at
		// the garage's car spawn point while the screen is open.
		Assert.Equal(Find("GarageCarSpawnPositionGameObject").transform, cam.target);
		Do("tap GarageBack_btn");
		Assert.False(Shown("GarageScreen") || Saves.Pause || cam.enabled);
	}

	[Fact]
	public void StarsAndSpotsLeadToTheLevelCompleteAndSavedProgress()
	{
		Started();
		Do("tap GearBox", "wait 1", "tap GearBox", "wait 1"); // reverse (the front view) and forward (the back view) first
		Do("hold GasButton", "wait 4");
		Assert.Equal("1/2", Label("CollectedStarsLabel"));
		// Parking on spot 1 shows spot 2 because parking_spot_1_2 exists. Parking on spot 2 finds
		// no spot 3, so the car is stopped and level_comp is set.
		Assert.False(Shown("parking_spot_1_1"));
		Assert.True(Shown("parking_spot_1_2"));
		Do("let GasButton", "hold GasButton", "wait 2", "let GasButton");
		// Waits up to 300 × 0.02 = 6 s for the finish screen.
		for (int f = 0; f < 300 && !Shown("GameOverScreen"); f++) Do("wait 0.02");
		Assert.True(Saves.level_comp && Shown("GameOverScreen"));
		Vector3 cam = Find("Car Camera Rig1/Pivot/Pivot").transform.localEulerAngles; // the finish view (58, 92, -50) on every axis
		// DeltaAngle compares across the wrap: a z stored as 310 gives DeltaAngle(310, -50) = 0.
		Assert.All(new[] { Mathf.DeltaAngle(cam.x, 58), Mathf.DeltaAngle(cam.y, 92), Mathf.DeltaAngle(cam.z, -50) }, d => Assert.InRange(d, -3f, 3f));
		Assert.Equal(2, Pref("current_lvl"));
		Assert.Equal(1, Pref("TotalFinishedLevels"));
	}

	[Fact]
	public void MoneyIsShownWithDotsPerThousand()
	{
		// Thousands are grouped with dots, so 1500000 shows as 1.500.000. Each case reloads level
		// 1 so the label reads the new pref.
		foreach (var (money, shown) in new[] { (1500, "1.500"), (15000, "15.000"), (150000, "150.000"), (1500000, "1.500.000") })
		{
			PlayerPrefs.SetInt("Money", money);
			Do("level 1", "wait 2");
			Assert.Equal(shown, Label("MoneyLabel"));
		}
	}

	/// <summary>
	/// The bonus appears only when the days since FirstDay equal the rewards taken plus one. Two
	/// days with none taken shows nothing, one day with none taken pays 200, and the same day again
	/// pays nothing.
	/// </summary>
	[Fact]
	public void DailyBonusOnlyOnItsDayAndOnlyOnce()
	{
		PlayerPrefs.SetInt("FirstDay", DaysAgo(2)); // day 2, but day 1's reward was not taken
		Do("level 1", "wait 0.1");
		Assert.False(Shown("DailyBonus"));
		PlayerPrefs.SetInt("FirstDay", DaysAgo(1));
		Do("level 1", "wait 0.1");
		Assert.Equal(200, Saves.Money);
		Do("level 1", "wait 0.1");
		Assert.False(Shown("DailyBonus"));
		Assert.Equal(200, Saves.Money);
		Assert.Equal(1, Pref("DailyReward"));
	}

	[Fact]
	public void CasinoDoesNotSpinWithoutSpinsAndGivesOneFreeADay()
	{
		// No spins are left and today's free spin is already marked as given, so the button shows
		// deactivated and a tap lights no piece.
		PlayerPrefs.SetInt("CasinoSpin", 0);
		PlayerPrefs.SetInt("LastDayOfSpin", Today);
		Do("level 2");
		Started();
		Walk("50", "3.3");
		Assert.Equal("SpinDeactivate", Texture("SpinNow_bg"));
		Do("tap SpinNow_Btn", "wait 2");
		Assert.Equal("0", Label("SpinsLeft"));
		Assert.Equal(0, Pref("CasinoSpin"));
		Assert.DoesNotContain(Enumerable.Range(1, 10), i => Shown("LightPiece_" + i));
		// Marking the last free spin as yesterday makes the reload grant one, shown on the label
		// without entering the casino.
		PlayerPrefs.SetInt("LastDayOfSpin", Today - 1);
		Do("level 2", "wait 0.1");
		Assert.Equal("1", Label("SpinsLeft"));
	}

	[Fact]
	public void SettingsTogglesEachSwitchBack()
	{
		Started();
		Do("key Escape", "tap Settings_btn");
		foreach (string button in new[] { "QualityButton", "MuteSound", "MuteMusic" })
		{
			// The quality switch stores under HighQualityCars; the two mute switches store under
			// their own names.
			string pref = button == "QualityButton" ? "HighQualityCars" : button;
			int was = Pref(pref);
			// Each switch is tapped twice, to the opposite value and back, so the prefs end as
			// they began. The texture alpha follows the value, 0 or 1, and a MuteSound value of 1
			// sets the listener volume to 0.
			foreach (int now in new[] { 1 - was, was })
			{
				Do("tap " + button);
				Assert.Equal(now, Pref(pref));
				Assert.Equal(now, Find(button).GetComponent<UITexture>().color.a);
				if (button == "MuteSound") Assert.Equal(1 - now, AudioListener.volume);
			}
		}
	}

	[Fact]
	public void SaveIsReadBackByTheNextScene()
	{
		Save_score old = Saves;
		old.Money = 4321; old.current_lvl = 3; old.SelectedCar = 2; old.PlayArea = 2; old.LicensePlate = "GO 14";
		old.TotalFinishedLevels = 5; old.TotalLevelsPlayed = 6; old.TotalUsedLevelSkip = 7; old.StarsCollectedForFreeSpin = 8;
		// Written to the prefs here, then read back by the Save_score of the scene that Level.Load
		// builds.
		old.save_on_android();
		Level.Load();
		Assert.NotSame(old, Saves);
		// GetField finds only public fields. A name that is not one gives null, and GetValue then
		// throws, so this list must match Save_score's public fields.
		foreach (string f in new[] { "Money", "current_lvl", "SelectedCar", "PlayArea", "LicensePlate", "TotalFinishedLevels", "TotalLevelsPlayed", "TotalUsedLevelSkip", "StarsCollectedForFreeSpin" })
			Assert.Equal(typeof(Save_score).GetField(f).GetValue(old), typeof(Save_score).GetField(f).GetValue(Saves));
	}

	[Fact]
	public void PaidPurchaseGrantsItsGoods()
	{
		Started();
		Do("tap ShopButton");
		// AnswerPaid is static, so the finally resets it and later tests get unpaid billing again.
		Unibiller.AnswerPaid = true;
		try { Do("tap Shop_BuyMoneyPack_1", "tap Shop_BuySpins", "tap Shop_BuyInstantUnlock", "tap Shop_BuyLoseCops", "tap Shop_BuyNoAds"); }
		finally { Unibiller.AnswerPaid = false; }
		// MoneyPack_1 raises the money to 100.000; Item5 shows the money like the money label, and
		// each other label shows its item's new count.
		Assert.Equal(100000, Saves.Money);
		Assert.Equal("100.000", Label("MoneyLabel"));
		Assert.Equal("100.000", Label("Item5Ammount"));
		Assert.Equal("4", Label("Item2Ammount"));
		Assert.Equal(4, Pref("CasinoSpin"));
		Assert.Equal("1", Label("Item3Ammount"));
		Assert.Equal(1, Pref("IAP_InstantCarUnlock"));
		Assert.Equal("1", Label("Item1Ammount"));
		Assert.Equal(1, Pref("IAP_LoseCops"));
		Assert.Equal("Ads Disabled", Label("Item4Ammount"));
		Assert.Equal(1, Pref("DisableAds"));
	}

	[Fact]
	public void FakeLoadCallsBackAfterTheAdWithThePanelHidden()
	{
		string atCallback = null;
		// These start as values the callback must overwrite, so a callback that never runs fails
		// the checks.
		bool panelAtCallback = true;
		StringWriter log = new StringWriter();
		Do("wait 0.1");
		// LoadFake opens the panel and plays the ad, then FakeDone closes the panel before calling
		// back, so the callback sees the ad's log line and a hidden panel.
		Capture(() => LoadingScreen.Instance.LoadFake(() => { atCallback = log.ToString(); panelAtCallback = Shown("NGUI_LoadingUP/LoadingPanel"); }), log);
		Assert.Contains("[ad] video ad played", atCallback);
		Assert.False(panelAtCallback);
		Assert.False(Shown("NGUI_LoadingUP/LoadingPanel"));
	}

	[Fact]
	public void LevelReloadedFromThePauseMenuIsPlayable()
	{
		Started();
		// Replay reloads the level; afterwards, gas must still drive the new car and the pause
		// button must still open the menu.
		Do("tap PauseButton", "tap replay_btn", "wait 6", "hold GasButton", "wait 1", "let GasButton");
		Assert.True(Main.TempCar.transform.position.z > 1);
		Do("tap PauseButton");
		Assert.True(Shown("PauseMenu"));
	}
}
