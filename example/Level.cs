// The host's part: builds the level scene that Unity would load (objects, tags, components and their inspector
// values), registers the prefabs the scripts load, and blank placeholders for the art.
using System;
using System.Collections.Generic;
using UnityEngine;
using WelnoliaLoadingScreen;

public static class Level
{
	/// <summary>
	/// Application.loadedLevelName is set to Name on each load, and Player.Step compares requested
	/// scenes against it to decide whether to rebuild this level.
	/// </summary>
	public const string Name = "Level";
	/// <summary>
	/// The ground collider is centred half a unit below this value and is one unit tall, so its top
	/// face lies exactly at -7.8; the tree is placed at the same height.
	/// </summary>
	public const float Ground = -7.8f;
	/// <summary>
	/// UI Root is placed at this point, and every HUD and menu control below is positioned relative
	/// to it.
	/// </summary>
	public static readonly Vector3 UIOrigin = new Vector3(0, 10000, 0);
	/// <summary>
	/// Build creates this one Save_score, and every saves field set in this class gets this same
	/// instance, so Build must create it before the other builders run.
	/// </summary>
	static Save_score saves;
	/// <summary>
	/// Index of the next free button cell. Build resets it, so a reload places each button where it
	/// was before.
	/// </summary>
	static int cell;

	/// <summary>
	/// Sets the level name and index that scripts can read, then passes Build to Host.Load.
	/// </summary>
	public static void Load()
	{
		Application.loadedLevelName = Name;
		Application.loadedLevel = 3;
		Host.Load(Build);
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent. With no
	/// parent they are world coordinates. The tag and active state are applied last.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		if (tag != null) go.tag = tag;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// cy lifts only the collider's centre. For example, size y 1.4 with cy 0.7 puts the collider's
	/// bottom at the object's origin. A trigger reports overlaps instead of blocking.
	/// </summary>
	static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false, float cy = 0)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(sx, sy, sz);
		b.center = new Vector3(0, cy, 0);
		b.isTrigger = trigger;
		return b;
	}

	/// <summary>
	/// Makes an empty asset of type T that carries only its name, used wherever a script field
	/// expects a texture, material or clip.
	/// </summary>
	static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

	/// <summary>
	/// Each material slot gets its own named placeholder, for example "Body_mat0" to "Body_mat2"
	/// when materials is 3.
	/// </summary>
	static MeshRenderer Mesh(GameObject go, int materials = 1)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		Material[] m = new Material[materials];
		for (int i = 0; i < materials; i++) m[i] = Art<Material>(go.name + "_mat" + i);
		r.materials = m;
		return r;
	}

	// UI: one unit is one pixel, centred on the UI camera; buttons take the next free cell of the top band.
	static GameObject Button(string name, GameObject parent)
	{
		// There are 12 cells per row, 100 px apart starting at x -550, and rows are 50 px apart
		// going down from y 330. For example, cell 13 gives c%12 = 1 and c/12 = 1, which places it
		// at (-450, 280). The counter is shared by all menus, so buttons in different menus never
		// take the same cell.
		int c = cell++;
		GameObject go = Make(name, parent, -550 + c % 12 * 100, 330 - c / 12 * 50);
		Box(go, 90, 40, 1);
		return go;
	}

	/// <summary>
	/// The collider and the child sprite share the size w × h. The child is named after the sprite,
	/// and that name is how BuildUI finds it later.
	/// </summary>
	static GameObject Control(string name, GameObject parent, float x, float y, float w, float h, string sprite)
	{
		GameObject go = Make(name, parent, x, y);
		Box(go, w, h, 1);
		UISprite s = Make(sprite, go).AddComponent<UISprite>();
		s.width = (int)w;
		s.height = (int)h;
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel l = Make(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	/// <summary>
	/// Creates count inactive children numbered from 1. For example, ("Screen_", 11) gives Screen_1
	/// to Screen_11.
	/// </summary>
	static GameObject[] Screens(string prefix, int count, GameObject parent)
	{
		GameObject[] s = new GameObject[count];
		for (int i = 0; i < count; i++) s[i] = Make(prefix + (i + 1), parent, active: false);
		return s;
	}

	/// <summary>
	/// The order matters. saves must exist before any builder assigns it. BuildWorld sets
	/// missionCar, which BuildPlayerRig reads. BuildUI must come before BuildPlayerRig, because the
	/// rig looks up PicklockingScreen and NGUI_CasinoScreen under UI Root.
	/// </summary>
	static void Build()
	{
		cell = 0;
		GameObject state = Make("Save_score");
		saves = state.AddComponent<Save_score>();
		Make("MENU_SETTINGS").AddComponent<MenuSettings>();
		GameSettings gs = Make("GAME_SETTINGS").AddComponent<GameSettings>();
		gs.Traffic = true;
		gs.HasLevelObjects = true;
		gs.StartAtSpot = 0;
		gs.ChangeFieldOfViewSwitch = true;
		gs.ChangeViewWhenGearSwitch = true;
		// Three StartVehicles entries, each holding the numbers passed to Stages.
		gs.StartAsVehicle = new[] { Stages(1, 1), Stages(4, 4), Stages(3, 3) };
		Make("MenuSong").AddComponent<MenuSongScript>().GameMusic = Art<AudioClip>("GameMusic");
		// The score counter exists in the scene but starts disabled.
		Make("ScoreCounterScript").AddComponent<score_counter>().enabled = false;
		Make("HouseAds").AddComponent<houseadnew>();
		Make("VideoAdHandler").AddComponent<VideoAdHandler>();
		Make("Arrow").AddComponent<DirectionalArrow>();
		Make("LevelObjects");

		BuildWorld();
		GameObject ui = BuildUI();
		BuildPlayerRig(ui);
		RegisterAssets();
	}

	/// <summary>
	/// Because of params, Stages(1, 1) wraps the array {1, 1} into a StartVehicles entry.
	/// </summary>
	static GameSettings.StartVehicles Stages(params int[] v) => new GameSettings.StartVehicles { v = v };

	static void BuildWorld()
	{
		// A 4000 × 4000 solid slab whose top is at Ground.
		Box(Make("Ground", null, 0, Ground - 0.5f, 0), 4000, 1, 4000);
		// Levels: a start marker (StartAtSpot 0) and the parking spots to reach in turn.
		Spot("parking_spot_1_0", 0, 0, false); Spot("parking_spot_1_1", 0, 40, true); Spot("parking_spot_1_2", 0, 80, true);
		// Spot names follow parking_spot_<level>_<index>. Spots with index 0 are created untagged
		// and without a mesh or triggers, and level 2 has no index-0 spot here.
		Spot("parking_spot_2_1", -30, 40, true);
		Spot("parking_spot_3_0", 20, 0, false); Spot("parking_spot_3_1", 20, 30, true);
		// Spawn points sit at y -7, which is 0.8 above the ground's top.
		Make("PlayerSpawnPosition", null, -2, -7, 0);
		Make("JailPlayerSpawnPosition", null, 100, -7, 200);
		Make("TruckSpawnPosition", null, -30, -7, 0);
		Make("JailTruckSpawnPosition", null, 100, -7, 220);
		Make("GarageCarSpawnPositionGameObject", null, -2, -7, 40);
		// Where SpawnDrivableCar leaves a random locked car: east of the start, facing north.
		Make("CarSpawnSpot_1", null, 8, -7, 2, "CarSpawnSpot_1"); Make("CarSpawnSpot_1", null, 8, -7, 12, "CarSpawnSpot_1");
		Make("CarSpawnSpot_2", null, 14, -7, 7, "CarSpawnSpot_2");
		// The garage and casino entrances are 6 × 3 × 4 trigger volumes.
		Box(Make("parking_spot_GarageEnter", null, -2, -7, 30), 6, 3, 4, true);
		Box(Make("parking_spot_CasinoEnter", null, -2, -7, -12), 6, 3, 4, true);

		// The locked car to steal: the mission car of the tutorial, parked as SpawnDrivableCar parks one.
		GameObject mission = Car(7);
		// The "(Clone)" suffix matches the name Instantiate gives a copy of the Cars/Car_7 prefab.
		mission.name = "Car_7(Clone)";
		mission.transform.position = new Vector3(-2, -7, 8);
		// Without a rigidbody, physics does not move the parked car. Park then turns off its
		// driving components.
		UnityEngine.Object.Destroy(mission.GetComponent<Rigidbody>());
		Park(mission);
		mission.GetComponent<CarUserControl>().CarLocked = true;
		// Kept in the missionCar field for BuildPlayerRig, which hands it to
		// MainCarScript.MissionCar.
		missionCar = mission;

		// Traffic: a square road with a waypoint loop, turns at the corners, two cars out of sight.
		GameObject loop = Make("Waypoints_1");
		GameObject walk = Make("PedestrianWaypoints_1");
		float[,] corners = { { 60, 60 }, { 60, -60 }, { -60, -60 }, { -60, 60 } };
		// Eight waypoints: even i are corners and odd i are the midpoints toward the next corner,
		// wrapping with % 4. For example, i = 7 averages corner 3 (-60, 60) and corner 0 (60, 60),
		// giving (0, 60).
		for (int i = 0; i < 8; i++)
		{
			float x = i % 2 == 0 ? corners[i / 2, 0] : (corners[i / 2, 0] + corners[(i / 2 + 1) % 4, 0]) / 2;
			float z = i % 2 == 0 ? corners[i / 2, 1] : (corners[i / 2, 1] + corners[(i / 2 + 1) % 4, 1]) / 2;
			GameObject wp = Make("WP_" + (i + 1), loop, x, -6, z, "Waypoint");
			wp.AddComponent<Waypoint>();
			Mesh(wp);
			// The walkers' loop is the car loop scaled outward by 1.3, so a corner at (60, 60)
			// becomes (78, 78) and the loop runs outside the road.
			GameObject pw = Make("PW_" + (i + 1), walk, x * 1.3f, -7, z * 1.3f, "WaypointPedestrian");
			pw.AddComponent<Waypoint>();
			Mesh(pw);
			// Turn triggers exist only at the corners; the midpoints have none.
			if (i % 2 == 0)
			{
				// Reached about a turning circle's radius before the corner (cars 12.7 m, walkers 6.4 m)
				Box(Make("AI_TR", null, x, -7, z), 21, 4, 21, true);
				Box(Make("PD_TR", null, x * 1.3f, -7, z * 1.3f), 12, 4, 12, true);
			}
		}
		// This runs only after both loops are complete, so every waypoint of both loops exists
		// when GetWaypointSettings is called.
		foreach (GameObject parent in new[] { loop, walk })
			foreach (Waypoint wp in parent.GetComponentsInChildren<Waypoint>()) wp.GetWaypointSettings();
		// The traffic cars and pedestrians start near (1000, 1000), far from the roads, which are
		// within about 80 units of the origin.
		TrafficCar("Car1Prefab", 1000);
		TrafficCar("TrafficCar_2", 1010);
		Pedestrian("Pedestrian_1", 1000);
		Pedestrian("Pedestrian_2", 1010);

		// Scenery.
		GameObject gate = Make("GateBarrier", null, 60, -7, 0);
		Box(gate, 1, 3, 10);
		GateBarrierScript g = gate.AddComponent<GateBarrierScript>();
		g.GO = Make("Barrier", gate);
		g.GO.AddComponent<Animation>()["idle"].speed = 1;
		g.GO.animation.Play("idle");
		GameObject parked = Make("ParkedCar", null, 15, -7, -20);
		Mesh(parked);
		RandomCarTexture t = parked.AddComponent<RandomCarTexture>();
		// RandomCarTexture is given five placeholder textures to choose from.
		t.Tex1 = Art<Texture2D>("CarTex1"); t.Tex2 = Art<Texture2D>("CarTex2"); t.Tex3 = Art<Texture2D>("CarTex3"); t.Tex4 = Art<Texture2D>("CarTex4"); t.Tex5 = Art<Texture2D>("CarTex5");
		parked.AddComponent<RandomYRotationCar>();
		// The tree stands at the ground's top height.
		Make("Tree", null, 25, -7.8f, -25).AddComponent<RandomYRotation>();
	}

	/// <summary>
	/// Set in BuildWorld and read in BuildPlayerRig.
	/// </summary>
	static GameObject missionCar;

	/// <summary>
	/// A non-target spot is only an untagged position. A target spot is tagged ParkingSpot and gets
	/// two thin 3 × 3 × 1 triggers, HIT1 and HIT2, one unit behind and one unit ahead of its centre
	/// along z.
	/// </summary>
	static void Spot(string name, float x, float z, bool target)
	{
		GameObject spot = Make(name, null, x, -7, z, target ? "ParkingSpot" : null);
		if (!target) return;
		Mesh(spot);
		Box(Make("HIT1", spot, 0, 0, -1), 3, 3, 1, true);
		Box(Make("HIT2", spot, 0, 0, 1), 3, 3, 1, true);
	}

	/// <summary>
	/// The kinematic rigidbody lets the car be moved only through its transform while still taking
	/// part in collisions. The collider's centre at 0.7 with height 1.4 puts its bottom at the
	/// object's origin.
	/// </summary>
	static void TrafficCar(string name, float x)
	{
		GameObject car = Make(name, null, x, -7, 1000, "AI");
		Mesh(car);
		Box(car, 2, 1.4f, 4.4f, false, 0.7f);
		car.AddComponent<Rigidbody>().isKinematic = true;
		car.AddComponent<CarAI_Basic>().saves = saves;
	}

	/// <summary>
	/// The 1.8-tall collider is centred at 0.9, so it rests on the object's origin, as the traffic
	/// cars' collider does.
	/// </summary>
	static void Pedestrian(string name, float x)
	{
		GameObject p = Make(name, null, x, -7, 1100, "Pedestrian");
		Box(p, 0.6f, 1.8f, 0.6f, false, 0.9f);
		p.AddComponent<Rigidbody>().isKinematic = true;
		p.AddComponent<Animation>();
		PedestrianScript ps = p.AddComponent<PedestrianScript>();
		ps.saves = saves;
		ps.Box = Make("Box", p);
		Mesh(ps.Box);
	}

	static GameObject BuildUI()
	{
		GameObject ui = Make("UI Root", null, UIOrigin.x, UIOrigin.y, UIOrigin.z);
		GameObject camera = Make("UICamera", ui, 0, 0, -100);
		Camera uiCam = camera.AddComponent<Camera>();
		uiCam.orthographic = true;
		// Half the screen height makes the camera's visible height exactly Screen.height units.
		uiCam.orthographicSize = Screen.height / 2f;

		// HUD: the driving controls have fixed places (the wheel and the joystick share the lower left).
		GameObject wheel = Control("SteeringWheel", ui, -440, -210, 200, 200, "steeringwheelbg");
		Control("GasButton", ui, 560, -220, 120, 200, "gasbg");
		Control("BrakeButton", ui, 420, -220, 120, 200, "brakebg");
		GameObject gear = Control("GearBox", ui, 270, -260, 100, 100, "GearBoxbg");
		// Changes the gear box sprite's name from the name its object was created with; the HUD is
		// then given that object.
		gear.transform.Find("GearBoxbg").GetComponent<UISprite>().spriteName = "gearboxGo";
		GameObject camTop = Button("CamTop", ui);
		Make("CamTopbg", camTop).AddComponent<UISprite>();
		// CamTop took cell 0, so these seven buttons take cells 1 to 7, from PauseButton at (-450,
		// 330) to MoreGames_btn at (150, 330).
		foreach (string b in new[] { "PauseButton", "ShopButton", "LightButton", "EE_Vehicle", "LiftUp", "LiftDown", "MoreGames_btn" }) Button(b, ui);
		Label("MoneyLabel", ui); Label("LevelLabel", ui); Label("CollectedStarsLabel", ui);
		GameObject stick = Make("Single Joystick", ui, -440, -210);
		stick.AddComponent<GUITexture>();
		// Centre is in screen pixels. The UI camera looks at the middle of the screen, so the
		// local position (-440, -210) maps to this point. On a 1280 × 720 screen that is (200,
		// 150).
		stick.AddComponent<Joystick>().Centre = new Vector2(Screen.width / 2f - 440, Screen.height / 2f - 210);

		HUD_CameraScript hud = ui.AddComponent<HUD_CameraScript>();
		hud.saves = saves;
		hud.UIcam = uiCam;
		hud.NGUIwheel = wheel.transform.Find("steeringwheelbg").gameObject;
		hud.GearBoxO = gear.transform.Find("GearBoxbg").gameObject;

		// Pause menu, its settings and the are-you-sure box.
		GameObject pause = Make("PauseMenu", ui, active: false);
		foreach (string b in new[] { "Resume_btn", "Settings_btn", "OpenShop_btn", "LoseCops_Btn", "Skip_btn", "select_btn", "customize_btn", "replay_btn", "more_btn", "Quit_btn" }) Button(b, pause);
		GameObject ays = Make("AYS", pause, active: false);
		Button("AYS_Yes", ays); Button("AYS_No", ays);
		GameObject settings = Make("SettingsMenu", pause, active: false);
		Button("DoneButton", settings);
		PauseMenuScript pm = ui.AddComponent<PauseMenuScript>();
		pm.saves = saves;
		pm.PauseMenu = pause;
		pm.SettingsMenu = settings;
		pm.AYS = ays;
		// Each settings toggle is a button that also carries a UITexture.
		pm.S1 = Button("QualityButton", settings); pm.S1.AddComponent<UITexture>();
		pm.S2 = Button("MuteSound", settings); pm.S2.AddComponent<UITexture>();
		pm.S3 = Button("MuteMusic", settings); pm.S3.AddComponent<UITexture>();
		// PauseMenuScript and GarageScript are added disabled. The shop, picklocking, casino,
		// loading and bonus objects start active.
		pm.enabled = false;
		hud.PauseMenu = pause;

		// Shop.
		GameObject shop = Make("NGUI_Shop", ui);
		foreach (string b in new[] { "Resume_btn", "more_btn", "BackButton", "Shop_BuyMoneyPack_1", "Shop_BuyMoneyPack_2", "Shop_BuyMoneyPack_3", "Shop_BuyMoneyPack_4", "Shop_BuySpins", "Shop_BuyInstantUnlock", "Shop_BuyLoseCops", "Shop_BuyNoAds" }) Button(b, shop);
		ShopScript ss = ui.AddComponent<ShopScript>();
		ss.saves = saves;
		ss.NGUI_Shop = shop;
		pm.ShopMenu = shop;
		ss.Item1Ammount = Label("Item1Ammount", shop).gameObject; ss.Item2Ammount = Label("Item2Ammount", shop).gameObject;
		ss.Item3Ammount = Label("Item3Ammount", shop).gameObject; ss.Item4Ammount = Label("Item4Ammount", shop).gameObject;
		ss.Item5Ammount = Label("Item5Ammount", shop).gameObject; ss.Item6Ammount = Label("Item6Ammount", shop).gameObject;
		ss.Item7Ammount = Label("Item7Ammount", shop).gameObject; ss.Item8Ammount = Label("Item8Ammount", shop).gameObject;

		// Tutorial.
		GameObject tutorial = Make("NGUI_Tutorial", ui, active: false);
		Button("NextTutorialScreen_Btn", tutorial); Button("SkipTutorial_Btn", tutorial);
		TutorialScript ts = ui.AddComponent<TutorialScript>();
		ts.saves = saves;
		ts.Tutorial = tutorial;
		// The eleven screens are assigned in order, so s[0] goes to Screen_1 and s[10] to
		// Screen_11.
		GameObject[] s = Screens("Screen_", 11, tutorial);
		ts.Screen_1 = s[0]; ts.Screen_2 = s[1]; ts.Screen_3 = s[2]; ts.Screen_4 = s[3]; ts.Screen_5 = s[4]; ts.Screen_6 = s[5];
		ts.Screen_7 = s[6]; ts.Screen_8 = s[7]; ts.Screen_9 = s[8]; ts.Screen_10 = s[9]; ts.Screen_11 = s[10];
		ts.Bl1 = Make("Bl1", tutorial); ts.Bl2 = Make("Bl2", tutorial);

		// Picklocking: the locks start open-ended at 100 and -100.
		GameObject pick = Make("PicklockingScreen", ui);
		PicklockingScript pl = ui.AddComponent<PicklockingScript>();
		pl.Active = Art<Texture2D>("Active");
		pl.NonActive = Art<Texture2D>("NonActive");
		pl.LeftButton = Button("left_btn", pick);
		Make("leftbtn_bg", pl.LeftButton).AddComponent<UITexture>();
		pl.RightButton = Button("right_btn", pick);
		Make("rightbtn_bg", pl.RightButton).AddComponent<UITexture>();
		Button("ExitPicklocking_btn", pick);
		pl.LeftLock = Make("LeftLock", pick, 0, 100);
		pl.RightLock = Make("RightLock", pick, 0, -100);

		// Casino with its wheel of fortune.
		GameObject casino = Make("NGUI_CasinoScreen", ui);
		Label("SpinsLeft", casino); Label("WinText", casino);
		Make("SpinNow_bg", Button("SpinNow_Btn", casino)).AddComponent<UITexture>();
		Button("ExitCasino_Btn", casino);
		GameObject wheelOfFortune = Make("WheelOfFortune", casino);
		// Ten children, LightPiece_1 to LightPiece_10, under the wheel.
		for (int i = 1; i <= 10; i++) Make("LightPiece_" + i, wheelOfFortune);
		WheelOfFortune wf = wheelOfFortune.AddComponent<WheelOfFortune>();
		wf.saves = saves;
		wf.Stars_1 = Make("Stars_1", casino); wf.Stars_2 = Make("Stars_2", casino); wf.Stars_3 = Make("Stars_3", casino);
		wf.SpinActivate = Art<Texture2D>("SpinActivate");
		wf.SpinDeactivate = Art<Texture2D>("SpinDeactivate");

		// Garage, jail, end screen, loading screen, daily bonus, house ads.
		GameObject garage = Make("GarageScreen", ui, active: false);
		Button("GarageBack_btn", garage);
		GarageScript gsc = ui.AddComponent<GarageScript>();
		gsc.saves = saves;
		gsc.GarageScreen = garage;
		gsc.UpgradePriceLabel = Label("UpgradePriceLabel", garage);
		gsc.enabled = false;
		level_complete lc = ui.AddComponent<level_complete>();
		lc.saves = saves;
		lc.GameOverScreen = Make("GameOverScreen", ui, active: false);
		GameObject loading = Make("NGUI_LoadingUP", ui);
		// The loading panel starts inactive inside an active NGUI_LoadingUP.
		loading.AddComponent<LoadingScreen>().LoadingPanel = Make("LoadingPanel", loading, active: false);
		GameObject bonus = Make("DailyBonus", ui);
		Make("background", bonus).AddComponent<UITexture>();
		dailybonus db = bonus.AddComponent<dailybonus>();
		db.saves = saves;
		db.Check_1 = Art<Texture2D>("Check_1"); db.Check_2 = Art<Texture2D>("Check_2"); db.Check_3 = Art<Texture2D>("Check_3"); db.Check_4 = Art<Texture2D>("Check_4");
		db.Check_5 = Art<Texture2D>("Check_5"); db.Check_6 = Art<Texture2D>("Check_6"); db.Check_7 = Art<Texture2D>("Check_7");
		return ui;
	}

	/// <summary>
	/// transform.Find searches by exact child name, so the names used here must match the ones
	/// BuildUI created.
	/// </summary>
	static void BuildPlayerRig(GameObject ui)
	{
		GameObject car = Make("Car");
		MainCarScript mcs = car.AddComponent<MainCarScript>();
		mcs.saves = saves;
		mcs.PicklockingScreen = ui.transform.Find("PicklockingScreen").gameObject;
		// The jail screen is created here rather than in BuildUI, and it starts active.
		mcs.JailScreen = Make("JailScreen", ui);
		mcs.NGUI_CasinoScreen = ui.transform.Find("NGUI_CasinoScreen").gameObject;
		mcs.MissionCar = missionCar;
		mcs.APzero = Art<Texture2D>("APzero");
		mcs.GarageHouseAds = Make("GarageHouseAds", ui, active: false);
		mcs.PauseMenuHouseAds = Make("PauseMenuHouseAds", ui, active: false);
		mcs.ShopMenuHouseAds = Make("ShopMenuHouseAds", ui, active: false);
		mcs.DealerMenuHouseAds = Make("DealerMenuHouseAds", ui, active: false);

		// The camera chain is Car → rig → Pivot → Pivot → Main Camera, with the camera 7 units
		// behind the inner pivot. AutoCam starts disabled.
		GameObject rig = Make("Car Camera Rig1", car);
		rig.AddComponent<AutoCam>().enabled = false;
		rig.AddComponent<SmoothFollowCS>();
		rig.AddComponent<ProtectCameraFromWallClip>();
		GameObject pivot = Make("Pivot", Make("Pivot", rig));
		pivot.AddComponent<TouchCameraOrbit>();
		GameObject main = Make("Main Camera", pivot, 0, 0, -7, "MainCamera");
		main.AddComponent<Camera>();
	}

	// A drivable vehicle as the Cars/ prefabs hold it.
	static GameObject Vehicle(string name, GameObject parent = null)
	{
		// The Player tag is what CarAI_Basic checks to mark itself crashed on contact.
		GameObject v = Make(name, parent, tag: "Player");
		v.AddComponent<Rigidbody>();
		Box(v, 2, 1.4f, 4.4f, false, 0.7f);
		v.AddComponent<CarController>();
		CarUserControl cu = v.AddComponent<CarUserControl>();
		cu.saves = saves;
		cu.Body = Make("Body", v);
		// Body's renderer gets three placeholder materials, named Body_mat0 to Body_mat2.
		Mesh(cu.Body, 3).gameObject.AddComponent<RenderCubemapReflection>();
		cu.BodyShaderNum = 1;
		cu.GlassShaderNum = 2;
		cu.LenseFlare_1 = Make("LenseFlare_1", v);
		cu.LenseFlare_2 = Make("LenseFlare_2", v);
		cu.TempLight = Make("TempLight", v);
		v.AddComponent<CarAudio>();
		v.AddComponent<ParkingSpot>().saves = saves;
		WheelHubs(v);
		return v;
	}

	/// <summary>
	/// Each of the four hubs carries both a WheelCollider and a Wheel. Park finds them through
	/// GetComponentsInChildren.
	/// </summary>
	static void WheelHubs(GameObject v)
	{
		foreach (string hub in new[] { "Wheel Hub Back Left", "Wheel Hub Back Right", "Wheel Hub Front Left", "Wheel Hub Front Right" })
		{
			GameObject h = Make(hub, v);
			h.AddComponent<WheelCollider>();
			h.AddComponent<Wheel>();
		}
	}

	/// <summary>
	/// Each of the four wheels gets 14 mesh children, Wheel_1 to Wheel_14. Together with the neon
	/// lights, that makes 60 extra renderers per car.
	/// </summary>
	static GameObject Car(int id)
	{
		GameObject car = Vehicle("Car_" + id);
		Make("TXT", Make("LicensePlateFront", car)).AddComponent<TextMesh>();
		Make("TXT", Make("LicensePlateBack", car)).AddComponent<TextMesh>();
		for (int i = 1; i <= 4; i++)
		{
			Mesh(Make("NeonLight_" + i, car));
			GameObject wheel = Make("Wheel_" + i, car);
			for (int w = 1; w <= 14; w++) Mesh(Make("Wheel_" + w, wheel)).gameObject.AddComponent<RenderCubemapReflection>();
			Make("Hub", wheel);
		}
		return car;
	}

	// As SpawnDrivableCar leaves a car that is not driven.
	static void Park(GameObject car)
	{
		foreach (WheelCollider w in car.GetComponentsInChildren<WheelCollider>()) w.enabled = false;
		foreach (Wheel w in car.GetComponentsInChildren<Wheel>()) w.enabled = false;
		car.GetComponent<CarUserControl>().NoStartFunction = true;
		car.GetComponent<CarController>().enabled = false;
		car.GetComponent<CarUserControl>().enabled = false;
		car.GetComponent<CarAudio>().enabled = false;
		car.GetComponent<ParkingSpot>().enabled = false;
	}

	static void RegisterAssets()
	{
		// Registers 20 separate car objects at Cars/Car_1 to Cars/Car_20. The mission car made by
		// Car(7) in BuildWorld is a different instance.
		for (int id = 1; id <= 20; id++) Host.Register("Cars/Car_" + id, Car(id));
		GameObject pair = Make("TruckTrailerPrefab");
		GameObject truck = Vehicle("Truck_1", pair);
		// The truck sits 6 units ahead of the pair's origin and the trailer 6 units behind it.
		truck.transform.localPosition = new Vector3(0, 0, 6);
		GameObject trailer = Make("Trailer_1", pair, 0, 0, -6);
		trailer.AddComponent<Rigidbody>();
		Box(trailer, 2.5f, 3, 10, false, 1.5f);
		WheelHubs(trailer);
		Make("TruckDoorsOpen", trailer); Make("TruckDoorsClosed", trailer); Make("TruckRamp", trailer);
		Box(Make("TrailerInside", trailer, 0, 1.5f, 0), 2, 2, 8, true);
		Host.Register("Cars/TruckTrailerPrefab", pair);
		GameObject fork = Vehicle("ForkLift_1");
		// FLarm2 is a child of the fork lift, and FLarm3 is a child of FLarm2, 0.8 units below it.
		Make("FLarm3", Make("FLarm2", fork, 0, 0.9f, 0.09987152f), 0, -0.8f, 0);
		Host.Register("Cars/ForkLift_1", fork);

		GameObject character = Make("CharacterPrefab");
		character.AddComponent<CharacterController>();
		character.AddComponent<Rigidbody>();
		PlayerMovement pm = character.AddComponent<PlayerMovement>();
		pm.saves = saves;
		pm.Character = Make("Model", character);
		pm.Character.AddComponent<Animation>();
		Host.Register("Cars/CharacterPrefab", character);

		// Each level's objects: the stars (coins) on the way to its spots.
		float[][] coins = { new float[] { 0, 20, 0, 60 }, new float[] { -30, 20 }, new float[] { 20, 15 } };
		for (int l = 0; l < coins.Length; l++)
		{
			GameObject objects = Make("LevelObjects_" + (l + 1));
			// Each array holds x, z pairs. For example, level 1's {0, 20, 0, 60} gives Coin_1 at
			// (0, 20) and Coin_2 at (0, 60), both at height -6.5.
			for (int c = 0; c < coins[l].Length; c += 2)
			{
				GameObject coin = Make("Coin_" + (c / 2 + 1), objects, coins[l][c], -6.5f, coins[l][c + 1], "Coin");
				Box(coin, 1, 1, 1, true);
			}
			// All three groups are registered under Levels/Level_1, whatever the value of l.
			Host.Register("Levels/Level_1/LevelObjects_" + (l + 1), objects);
		}

		// Four kinds × 10 gives 40 materials, from Body_1 to Wheel_10.
		foreach (string kind in new[] { "Body", "Glass", "Neon", "Wheel" })
			for (int i = 1; i <= 10; i++) Host.Register("Materials/" + kind + "_" + i, Art<Material>(kind + "_" + i));
		// 20 cars × 13 decals. "00" pads the number, so d = 7 gives Decal_07.
		for (int id = 1; id <= 20; id++)
			for (int d = 0; d < 13; d++) Host.Register("Decals/Car_" + id + "/Decal_" + d.ToString("00"), Art<Texture2D>("Decal_" + d.ToString("00")));
	}
}
