using System.Linq;
using UnityEngine;
using Xunit;

// Driving, leaving and entering, walking, picklocking, alarm and jail, lights: through typed commands only.
public class DrivingTests : Play
{
	/// <summary>
	/// These are prefab instances, so their names carry Unity's "(Clone)" suffix.
	/// </summary>
	static GameObject Car => Find("Car_1(Clone)");
	static GameObject Walker => Find("CharacterPrefab(Clone)");
	static CarController Ctl => Car.GetComponent<CarController>();
	static CarUserControl Mission => Find("Car_7(Clone)").GetComponent<CarUserControl>();
	static string Gear => Find("GearBoxbg").GetComponent<UISprite>().spriteName;
	static bool Lit(string bg) => Find(bg).GetComponent<UITexture>().mainTexture?.name == "Active";
	static score_counter Counter => Find("ScoreCounterScript").GetComponent<score_counter>();
	static Animation Anim => Find("CharacterPrefab(Clone)/Model").GetComponent<Animation>();

	// Out of car 1 at the start, 8 m on foot to the locked mission car, and try to get in: picklocking opens.
	void OpenMissionCarLock() => Do("key Space", "touch 200 250", "wait 1.5", "untouch", "key Space");

	// Waits for the next lit button and taps it (right) or the other one (wrong).
	void Pick(bool right)
	{
		// Waits up to 150 × 0.02 s = 3 s. If no button lights, or picklocking ends, it returns
		// without tapping.
		for (int i = 0; i < 150 && Main.Picklocking; i++)
		{
			Do("wait 0.02");
			bool left = Lit("leftbtn_bg");
			if (!left && !Lit("rightbtn_bg")) continue;
			// Taps the lit button when a right pick is wanted, and the other button otherwise.
			Do("tap " + (left == right ? "left_btn" : "right_btn"));
			return;
		}
	}

	static Vector3 Lock(string name) => Find(name).transform.localPosition;
	static bool Shown(string name) => Find(name).activeSelf;

	// Gas forward, brake slows and lights the flares, the wheel steers, reverse once stopped.
	[Fact]
	public void GasBrakeWheelAndGearDriveTheCar()
	{
		Started();
		Do("hold GasButton", "wait 1");
		Assert.True(Car.transform.position.z > 2);
		Do("hold SteeringWheel", "touch 290 150", "wait 1", "let SteeringWheel", "let GasButton");
		// The car turned right, but by less than a quarter turn.
		Assert.InRange(Car.transform.eulerAngles.y, 1f, 90f);
		float speed = Ctl.CurrentSpeed;
		Do("hold BrakeButton", "wait 0.1");
		Assert.True(Ctl.CurrentSpeed < speed - 1);
		Assert.True(Shown("Car_1(Clone)/LenseFlare_1"));
		// After another second of braking, the speed is under 0.9, so the switch to reverse is
		// accepted.
		Do("wait 1", "let BrakeButton", "tap GearBox");
		Assert.Equal("gearboxBack", Gear);
		float z = Car.transform.position.z;
		Do("hold GasButton", "wait 0.5");
		Assert.True(Car.transform.position.z < z - 0.2f);
	}

	// The gear and the door stay shut at speed; forward to reverse below 0.9, back to forward only below 0.3.
	[Fact]
	public void GearAndExitAreRefusedAtSpeed()
	{
		Started();
		// Both the gear tap and leaving the car (Space) are refused while moving.
		Do("hold GasButton", "wait 1", "tap GearBox", "key Space");
		Assert.Equal("gearboxGo", Gear);
		Assert.Null(Walker);
		Do("let GasButton", "hold BrakeButton", "wait 1", "let BrakeButton", "hold GasButton", "wait 0.1", "let GasButton", "tap GearBox");
		Assert.Equal("gearboxBack", Gear);
		// A tenth of a second of gas in reverse goes past 0.3, so the return to forward is
		// refused.
		Do("hold GasButton", "wait 0.1", "let GasButton", "tap GearBox");
		Assert.Equal("gearboxBack", Gear);
		Do("hold BrakeButton", "wait 0.5", "let BrakeButton", "tap GearBox");
		Assert.Equal("gearboxGo", Gear);
	}

	// Out beside the car with the joystick, back in, and a locked car starts picklocking.
	[Fact]
	public void LeaveEnterAndTryALockedCar()
	{
		Started();
		Do("key Space");
		Vector3 d = Walker.transform.position - Car.transform.position;
		// The walker appears 1.5 to 2.5 m from the car, measured on the ground plane.
		Assert.InRange(new Vector2(d.x, d.z).magnitude, 1.5f, 2.5f);
		Assert.False(Find("SteeringWheel").GetComponent<BoxCollider>().enabled);
		Assert.True(Find("Single Joystick").GetComponent<Joystick>().enabled);
		Do("touch 220 150", "wait 0.1", "untouch", "tap EE_Vehicle");
		Assert.Null(Walker);
		Assert.False(Main.OnFoot);
		Assert.Same(Car, Main.TempCar);
		Assert.True(Find("SteeringWheel").GetComponent<BoxCollider>().enabled);
		OpenMissionCarLock();
		Assert.True(Shown("PicklockingScreen"));
		Assert.True(Main.OnFoot);
	}

	// A full push runs, a small one walks, sideways turns, no touch idles.
	[Fact]
	public void JoystickWalksRunsAndTurnsTheCharacter()
	{
		Started();
		Do("key Space", "touch 200 250", "wait 0.5");
		Assert.True(Walker.transform.position.z > 1.5f);
		Assert.True(Anim.IsPlaying("Run"));
		float z = Walker.transform.position.z;
		Do("touch 200 180", "wait 0.5");
		Assert.True(Anim.IsPlaying("Walk"));
		Assert.InRange(Walker.transform.position.z - z, 0.1f, 1f);
		Do("touch 290 200", "wait 0.5");
		Assert.InRange(Walker.transform.eulerAngles.y, 10f, 90f);
		Do("untouch", "wait 0.1");
		Vector3 p = Walker.transform.position;
		Do("wait 0.5");
		Assert.True(Anim.IsPlaying("Idle"));
		Assert.Equal(p, Walker.transform.position);
	}

	// The exit button closes the screen; tapping the lit button opens both locks and unlocks the car.
	[Fact]
	public void TappingTheLitButtonUnlocksTheCar()
	{
		Started();
		OpenMissionCarLock();
		Do("tap ExitPicklocking_btn");
		Assert.False(Shown("PicklockingScreen"));
		Do("key Space");
		// At most 12 correct picks; the loop stops as soon as the car unlocks.
		for (int i = 0; i < 12 && Mission.CarLocked; i++) Pick(true);
		Assert.False(Mission.CarLocked);
		Assert.False(Shown("PicklockingScreen"));
		Do("key Space");
		Assert.Equal("Car_7(Clone)", Main.TempCar.name);
	}

	[Fact]
	public void InstantUnlockItemOpensTheLockOnOneTap()
	{
		Started();
		PlayerPrefs.SetInt("IAP_InstantCarUnlock", 1);
		OpenMissionCarLock();
		Do("tap left_btn");
		Assert.False(Mission.CarLocked);
		Assert.Equal(0, PlayerPrefs.GetInt("IAP_InstantCarUnlock"));
	}

	// SetDif: one correct tap moves each lock 20 for car 7, 30 for cars up to 5.
	[Fact]
	public void LockStepDependsOnTheCarNumber()
	{
		Started();
		OpenMissionCarLock();
		Pick(true);
		// The left lock starts at 100, and one correct pick on car 7 moves it by 20: 100 - 20 =
		// 80.
		Assert.Equal(80f, Lock("LeftLock").y);
		Assert.Equal(-80f, Lock("RightLock").y);
		// Car 1 starts unlocked; it is locked here so that picklocking opens on it.
		Car.GetComponent<CarUserControl>().CarLocked = true; // as the level's parked cars are
		Do("tap ExitPicklocking_btn", "touch 200 50", "wait 1.5", "untouch", "touch 220 150", "wait 0.1", "untouch", "key Space");
		Assert.Equal(100f, Lock("LeftLock").y);
		Pick(true);
		// On car 1 a correct pick moves each lock by 30: 100 - 30 = 70.
		Assert.Equal(70f, Lock("LeftLock").y);
		Assert.Equal(-70f, Lock("RightLock").y);
	}

	// SpawnDrivableCar leaves a random car on a spawn spot, locked and randomized; picklocked open, it is driven.
	[Fact]
	public void SpawnedCarIsLockedRandomizedPicklockedAndDriven()
	{
		Started();
		Do("call Car.SpawnDrivableCar 1 1 5 False", "wait 0.1");
		Vector3[] spots = GameObject.FindGameObjectsWithTag("CarSpawnSpot_1").Select(s => s.transform.position).ToArray();
		// The spawned car is the Player-tagged object standing exactly on a spawn spot.
		GameObject car = GameObject.FindGameObjectsWithTag("Player").Single(c => spots.Contains(c.transform.position));
		Assert.True(car.GetComponent<CarUserControl>().CarLocked);
		Material body = car.transform.Find("Body").GetComponent<MeshRenderer>().materials[1];
		Assert.StartsWith("Body_", body.name);
		Assert.StartsWith("Decal_", body.GetTexture("_DecalMap").name);
		// Out of car 1, 4 m north, a right turn and 8 m east to the spot at (8, 2).
		Do("tap EE_Vehicle", "touch 200 250", "wait 1", "touch 300 150", "wait 0.9", "touch 200 250", "wait 2", "untouch", "key Space");
		Assert.True(Main.Picklocking);
		for (int i = 0; i < 12 && Main.Picklocking; i++) Pick(true);
		Assert.False(car.GetComponent<CarUserControl>().CarLocked);
		Do("key Space", "hold GasButton", "wait 2");
		Assert.Same(car, Main.TempCar);
		Assert.True(car.transform.position.z > 8);
	}

	void StartAlarm()
	{
		Started();
		OpenMissionCarLock();
		Pick(false);
		Pick(false);
		// Two wrong picks leave the alarm off; the third starts it.
		Assert.False(Main.AlarmActive);
		Pick(false);
	}

	// Three wrong picks start the 300 s alarm; the pause menu's lose-cops item ends it.
	[Fact]
	public void WrongPicksStartTheAlarmAndLoseCopsEndsIt()
	{
		StartAlarm();
		Assert.True(Main.AlarmActive);
		Assert.True(Counter.enabled);
		Assert.Equal(300, Counter.AmmountOfSecondsForCountDown);
		PlayerPrefs.SetInt("IAP_LoseCops", 1);
		Do("tap ExitPicklocking_btn", "tap PauseButton", "tap LoseCops_Btn");
		Assert.False(Main.AlarmActive);
		Assert.False(Counter.enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("IAP_LoseCops"));
		Do("tap Resume_btn", "wait 2");
		// The disabled counter stays at 300 while the game runs for 2 s.
		Assert.Equal(300, Counter.AmmountOfSecondsForCountDown);
	}

	// score_counter at zero: out of jail it jails (180 s); in jail it loads the level anew at the jail spawn.
	[Fact]
	public void CountdownJailsThenReloadsTheLevel()
	{
		StartAlarm();
		// 299 s is not enough; by 300.5 s the countdown has reached zero.
		Do("wait 299");
		Assert.False(Main.InJail);
		Do("wait 1.5");
		Assert.True(Main.InJail);
		Assert.True(Shown("JailScreen"));
		Assert.False(Shown("PicklockingScreen"));
		Assert.Equal(180, Counter.AmmountOfSecondsForCountDown);
		Assert.Equal(1, PlayerPrefs.GetInt("JailSpawn"));
		MainCarScript jailed = Main;
		Do("wait 180");
		// After 180 s in jail, scene 4 loads again with a new MainCarScript.
		Assert.Equal(4, PlayerPrefs.GetInt("LoadSceneNumber"));
		Assert.NotSame(jailed, Main);
		Assert.False(Main.InJail);
		Assert.False(Shown("JailScreen"));
		Do("wait 2");
		Assert.Equal(new Vector3(100, -6.35f, 220), Find("TruckTrailerPrefab(Clone)").transform.position);
		// JailSpawn goes back to 0 once the jail spawn has been used.
		Assert.Equal(0, PlayerPrefs.GetInt("JailSpawn"));
	}

	// The light button switches the car's lights off and on.
	[Fact]
	public void LightButtonSwitchesTheLights()
	{
		Started();
		Do("tap LightButton");
		Assert.False(Shown("Car_1(Clone)/TempLight"));
		Do("tap LightButton");
		Assert.True(Shown("Car_1(Clone)/TempLight"));
	}
}
