/*
 * Runs one play session of a parking game. At startup it picks the starting vehicle or on-foot
 * character from a per-level table or from settings, and spawns it frozen. It then loads level
 * objects and a parked truck, hides every parking spot but the current one, and waits for
 * StartCarFunction to release the vehicle. During play, Space swaps between walking and driving by
 * spawning or destroying a character prefab and toggling the vehicle's physics, wheels, scripts,
 * audio and the touch controls. Two coroutines started from FixedUpdate move off-screen traffic
 * cars and pedestrians onto random waypoints near the player, spreading their work over frames.
 * Shared fields such as TempCar, TempCharacter, OnFoot and CarType tie these paths together, with
 * jail, picklocking and trailer handling built on them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelnoliaLoadingScreen;

public class MainCarScript : MonoBehaviour
{
		/// <summary>
		/// Read only by the intro camera pull-in in FixedUpdate, where a value of 1 enables the
		/// zoom whatever the start vehicle is.
		/// </summary>
		public int CarMode = 1;
    /// <summary>
    /// Persistent player data; this class reads level, play area, selected car and money from it,
    /// and resets the star and flash-back counters at start.
    /// </summary>
    public Save_score saves;
    [HideInInspector]
    public MenuSettings MS;
    /// <summary>
    /// Counts finished parks in the current level. It indexes the per-level StartAsVehicle row and
    /// gives the suffix of the next parking spot name, so 0 selects spot _1.
    /// </summary>
    public int TimesParked = 0;
    public int RandomSpot = 0;
    public bool AlarmActive = false;
    [HideInInspector]
    public bool Picklocking = false;
    
    /// <summary>
    /// True while the player walks; it decides whether the camera, the Space key and the recycling
    /// passes measure from TempCharacter or from TempCar.
    /// </summary>
    public bool OnFoot = false;
    /// <summary>
    /// Both screens are hidden in Start and shown by PicklockFuction and GoToJail.
    /// </summary>
    public GameObject PicklockingScreen;
    public GameObject JailScreen;
    public bool InJail = false;

    /// <summary>
    /// Read only when leaving the truck: with a mission the doors open and the ramp drops. GoToJail
    /// clears it.
    /// </summary>
    public bool HasMission = false;
    public bool ActivateFlashBack = false;
    [HideInInspector]
    public bool FlashBackCrash = false;
    [HideInInspector]
    public bool FlashBackDrive = false;
    [HideInInspector]
    public bool FBD = false;
    [HideInInspector]
    public bool HasCar = false;
    [HideInInspector]
    public bool HasTrailer = false;
    [HideInInspector]
    public bool HasTruck = false;
    [HideInInspector]
    public bool HasForkLift = false;

    /// <summary>
    /// Three-letter code "Car", "Tru" or "For", matching the first three letters of vehicle names
    /// in EnterVehicle; it selects camera distance, rigidbody handling and trailer logic.
    /// </summary>
    [HideInInspector]
    public string CarType = "";
    public string CurrentMissionText = "";
    public Texture2D APzero;
    /// <summary>
    /// Filled in Start while the spots are still active, because tag searches skip inactive
    /// objects; the show and hide calls later rely on this cached list.
    /// </summary>
    [HideInInspector]
    public GameObject[] ParkingSpotArray;
    [HideInInspector]
    public GameObject LevelObjects;
    
    /// <summary>
    /// Scene object carrying GameSettings; CheckStartingVehicle looks it up itself because it runs
    /// before Start assigns it.
    /// </summary>
    GameObject GameSettings;

    /// <summary>
    /// The walking character instance; it is destroyed on entering a vehicle and re-created on
    /// leaving.
    /// </summary>
    [HideInInspector]
    public GameObject TempCharacter;
    /// <summary>
    /// Vehicle currently driven or last left; for trucks it points at the Truck_1 cab rather than
    /// the prefab root.
    /// </summary>
    public GameObject TempCar;
    /// <summary>
    /// Set by SpawnDrivableCar only when called with MissionCarB true.
    /// </summary>
    public GameObject MissionCar;
    /// <summary>
    /// Set by VehicleFunction when a car is left inside the trailer, cleared when a car is left
    /// elsewhere.
    /// </summary>
    [HideInInspector]
    public GameObject TempCarInTrailer;
    GameObject TempCarMCS;
    [HideInInspector]
    public GameObject TempTruck;
    [HideInInspector]
    public GameObject TempTrailer;

    [HideInInspector]
    public GameObject TempForkLift;

    [HideInInspector]
    public GameObject TempLevel;

    /// <summary>
    /// Truck door and ramp objects found by name when the truck is spawned; VehicleFunction swaps
    /// them when the truck is entered or left.
    /// </summary>
    [HideInInspector]
    public GameObject TruckClosedDoor;
    [HideInInspector]
    public GameObject TruckOpenDoor;
    [HideInInspector]
    public GameObject TruckRamp;
    /// <summary>
    /// Copied from GameSettings.Traffic in Start; when false, FixedUpdate never starts the traffic
    /// or pedestrian passes.
    /// </summary>
    bool GameHasTraffic = true;
    /// <summary>
    /// Collected once in StartGame after a one-second wait, then reused by every recycling pass.
    /// </summary>
    GameObject[] AI_Car_List;
    GameObject[] Pedestrian_List;

    /// <summary>
    /// Traffic waypoints are found in StartAFTERCOROUTINE, so CheckTraffic does nothing while this
    /// is null; pedestrian waypoints are found in Start.
    /// </summary>
    GameObject[] WaypointList;
    GameObject[] WaypointListPedestrian;

    // Use this for initialization
    void Start()
    {
        // Runs first because it sets the StartAs flag that StartGame acts on; in random-level mode
        // it does not read the per-level table, so it needs no level number yet.
        CheckStartingVehicle();
        // These session counters restart on every load of this scene.
        saves.FlashBackUsed = false;

        saves.StarsCollected = 0;


        // Later code reads MS, HCS and PCFW directly, so these scene objects must exist when Start
        // runs.
        MS = GameObject.Find("MENU_SETTINGS").GetComponent<MenuSettings>();
        HCS = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
        // PCFW.originalDist is the follow distance that CameraFunction sets and the intro shrinks.
        PCFW = this.transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>();
        PlayerPrefs.SetInt("ActivateFlashBack", 0);
        PlayerPrefs.SetInt("PopOpen", 0);
        GameSettings = GameObject.Find("GAME_SETTINGS");
        LevelObjects = GameObject.Find("LevelObjects");
        // Must run before HideParkingSpots deactivates the spots, since inactive objects can no
        // longer be found by tag.
        ParkingSpotArray = GameObject.FindGameObjectsWithTag("ParkingSpot");
        
        WaypointListPedestrian = GameObject.FindGameObjectsWithTag("WaypointPedestrian");
        GameHasTraffic = GameSettings.GetComponent<GameSettings>().Traffic;

        // Picks the level number before StartGame builds the level from it.
        if (MS.RandomLevels)
        {        
            NewRandomLevel();
        }
       
        JailScreen.SetActive(false);
        PicklockingScreen.SetActive(false);

        GameObject.Find("MenuSong").GetComponent<MenuSongScript>().SwitchToGameMusic();
        // The rest of setup runs over several frames inside StartGame.
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Builds the session in a fixed order: spawn the start vehicle and place it (or spawn the
    /// character), gather AI, pedestrians and spawn spots, load level objects, park a truck, count
    /// coins, hide all spots, show the current one, then start the intro camera.
    /// </summary>
    IEnumerator StartGame()
    {
        // Waits one frame before spawning anything.
        yield return null;
        if (StartAsCar)
        {
            // Spawned frozen with gravity off so it stays on its spot until StartCarFunction calls
            // VehicleFunction(TempCar, true) to release it.
            TempCar = (GameObject)Instantiate(Resources.Load("Cars/Car_" + saves.SelectedCar, typeof(GameObject)));
            TempCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            TempCar.GetComponent<Rigidbody>().useGravity = false;
            CarType = "Car";
        }

        if (StartAsTruck)
        {
            TempCar = (GameObject)Instantiate(Resources.Load("Cars/TruckTrailerPrefab", typeof(GameObject)));
            TempCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            TempCar.GetComponent<Rigidbody>().useGravity = false;
            // A truck start is tagged "Tru"; SetCarPosition later redirects TempCar to the Truck_1
            // cab inside this prefab.
            CarType = "Tru";
        }

        if (StartAsForkLift)
        {
            TempCar = (GameObject)Instantiate(Resources.Load("Cars/ForkLift_1", typeof(GameObject)));
            TempCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            TempCar.GetComponent<Rigidbody>().useGravity = false;
            CarType = "For";
        }
        // A character start spawns on foot with walking controls. TempCar is still null here, so
        // WalkingCharFunction uses the player or jail spawn point.
        if (StartAsCharacter)
        {
            WalkingCharFunction(true);
            CarControlsFunction(false);
            WalkingControlsFunction(true);
            OnFoot = true;
        }
        else
        {
            SetCarPosition();
        }
        
        // Delays the tag lookups by a second, then gives each lookup its own frame.
        yield return new WaitForSeconds(1.0f);
        AI_Car_List = GameObject.FindGameObjectsWithTag("AI");
        yield return null;
        Pedestrian_List = GameObject.FindGameObjectsWithTag("Pedestrian");
        yield return null;
        CSP1 = GameObject.FindGameObjectsWithTag("CarSpawnSpot_1");
        yield return null;
        CSP2 = GameObject.FindGameObjectsWithTag("CarSpawnSpot_2");
        yield return null;
        AddLevelObjects();
        yield return new WaitForSeconds(0.1f);
        // Always parks one truck: Type 2 with RandomStart 1 would draw from CSP1 only, but the
        // truck is placed at the truck spawn position instead.
        SpawnDrivableCar(2, 1, 21);

        yield return new WaitForSeconds(0.25f);

        // Coins are counted from the tag list; with 12 coins TotalStars becomes 12 and the label
        // reads "0/12", since StarsCollected was reset in Start.
        if (!StartAsCharacter)
        {
            TempCar.GetComponent<ParkingSpot>().CoinArray = GameObject.FindGameObjectsWithTag("Coin");
            saves.TotalStars = TempCar.GetComponent<ParkingSpot>().CoinArray.Length;
            TempCar.GetComponent<ParkingSpot>().StarsFound = TempCar.GetComponent<ParkingSpot>().CoinArray.Length;
            
            GameObject CollectedStarsLabel = GameObject.Find("CollectedStarsLabel");
            CollectedStarsLabel.GetComponent<UILabel>().text = saves.StarsCollected.ToString() + "/" + TempCar.GetComponent<ParkingSpot>().CoinArray.Length;
        }
            
        yield return null;
        
        // Hide everything first, then re-enable only the spot for the current level and park
        // count; the other order would leave every spot hidden.
        HideParkingSpots();
        
        yield return null;
        
        ShowParkingSpot();
        // Starts the intro camera timer in FixedUpdate, which keeps running until StartCarFunction
        // clears it.
        StartSwitch = true;
        StartAFTERCOROUTINE();
        // Jail spawning has been applied by now, so the flag is cleared for the next load.
        PlayerPrefs.SetInt("JailSpawn", 0);
    }


    /// <summary>
    /// Camera frustum planes, recomputed at the start of each traffic or pedestrian pass and used
    /// to test what is on screen.
    /// </summary>
    Plane[] planes;
    /// <summary>
    /// With these start values the first traffic pass comes about one second and the first
    /// pedestrian pass about half a second into play; after that they repeat every 4 and 2 seconds.
    /// </summary>
    float TrafficCheckTimer = 3.0f;
    float PedestrianCheckTimer = 1.5f;
    void Update()
    {
        // Space toggles between driving and walking; ExitVehicle only succeeds below a speed
        // threshold.
        if (Input.GetKeyDown(KeyCode.Space))
        {
					  Debug.Log("SWITCHING CAR MODE");
            if (!this.OnFoot)
            {
                ExitVehicle();
            }
            else if (this.OnFoot)
            {
                EnterVehicle();
            }
        }
    }

    void FixedUpdate()
    {
        // Time.deltaTime inside FixedUpdate is the fixed step, so these timers track game time.
        if (GameHasTraffic)
        {
            TrafficCheckTimer += Time.deltaTime;
            if (TrafficCheckTimer > 4.0f)
            {
                TrafficCheckTimer = 0.0f;
                StartCoroutine(CheckTraffic());
            }
            PedestrianCheckTimer += Time.deltaTime;
            if (PedestrianCheckTimer > 2.0f)
            {
                PedestrianCheckTimer = 0.0f;
                StartCoroutine(CheckPedestrians());
            }
        }

        // Two seconds after StartSwitch is set, the HUD is told to swing to the back view each
        // step, and the follow distance shrinks by 0.5 per fixed step until it rests at 7; from
        // the start distance of 25 that takes 36 steps.
        if (StartSwitch)
        {
            SecToStart += Time.deltaTime;
            if (SecToStart > 2)
            {
                HCS.GotoStartBack = true;
                // && binds tighter than ||, so this runs when CarMode is 1, or when the start
                // vehicle is the forklift and not the truck.
                if (CarMode == 1 || StartAsForkLift && !StartAsTruck)
                {
                    PCFW.originalDist -= 0.5f;
                    if (PCFW.originalDist < 7)
                    {
                        PCFW.originalDist = 7;
                    }
                }
            }
        }
    }
    void OnDestroy()
    {
    }
    /// <summary>
    /// Last part of setup: pauses the session, fills the money and level labels, counts and saves
    /// the play, collects traffic waypoints, sets the start camera and may open the tutorial.
    /// </summary>
    void StartAFTERCOROUTINE()
    {
        // Stays paused until StartCarFunction; CheckTraffic does nothing meanwhile.
        saves.Pause = true;

        GameObject MoneyLabel = GameObject.Find("MoneyLabel");
        MoneyLabel.GetComponent<UILabel>().text = this.TurnIntToString(saves.Money);

        GameObject LevelLabel = GameObject.Find("LevelLabel");
        // Pads single-digit levels: level 7 shows "07" and level 12 shows "12".
        if (saves.current_lvl < 10)
        {
            LevelLabel.GetComponent<UILabel>().text = "0" + saves.current_lvl;
        }
        else
        {
            LevelLabel.GetComponent<UILabel>().text = "" + saves.current_lvl;
        }
        // Counted and saved at each session start, before the player has done anything.
        saves.TotalLevelsPlayed++;
        saves.save_on_android();

        // Traffic recycling finds nothing until this runs, because CheckTraffic skips a null list.
        WaypointList = GameObject.FindGameObjectsWithTag("Waypoint");

        CameraFunction("Start");
        if (MS.ChooseLevelInGame == false)
        {
            if (GameObject.Find("Arrow").GetComponent<DirectionalArrow>() != null)
            {
            }
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts the tutorial.
        if (PlayerPrefs.GetInt("TutorialFinished") == 0)
        {
            GameObject.Find("UI Root").GetComponent<TutorialScript>().StartTutorial();
        }



    }

    /// <summary>
    /// Before five finished levels the player gets them in order (0 finished gives level 1, 4 gives
    /// level 5); after that Random.Range with int bounds picks 6 to 199, because the upper bound is
    /// exclusive.
    /// </summary>
    public void NewRandomLevel()
    {
        if (saves.TotalFinishedLevels < 5)
        {
            saves.current_lvl = saves.TotalFinishedLevels + 1;
        }
        else
        {
            saves.current_lvl = Random.Range(6, 200);
        }

    }

    /// <summary>
    /// Activates only the spot named parking_spot_&lt;level&gt;_&lt;TimesParked+1&gt; and its
    /// HIT1/HIT2 boxes; level 3 with no parks yet shows parking_spot_3_1. Nothing is shown when
    /// ChooseLevelInGame is set.
    /// </summary>
    public void ShowParkingSpot()
    {
        if (MS.ChooseLevelInGame == false)
        {
            for (int i = 0; i < ParkingSpotArray.Length; i++)
            {
                if (ParkingSpotArray[i].name == "parking_spot_" + saves.current_lvl + "_" + (this.TimesParked + 1))
                {
                    ParkingSpotArray[i].transform.Find("HIT1").GetComponent<BoxCollider>().enabled = true;
                    ParkingSpotArray[i].transform.Find("HIT2").GetComponent<BoxCollider>().enabled = true;
                    ParkingSpotArray[i].gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Disables every cached spot and its two trigger boxes unless GameSettings asks for visible
    /// spots; without GameSettings it does nothing.
    /// </summary>
    public void HideParkingSpots()
    {
        if (GameSettings != null)
        {
            if (!GameSettings.GetComponent<GameSettings>().MakeSpotsVisible)
            {
                for (int i = 0; i < ParkingSpotArray.Length; i++)
                {
                    ParkingSpotArray[i].transform.Find("HIT1").GetComponent<BoxCollider>().enabled = false;
                    ParkingSpotArray[i].transform.Find("HIT2").GetComponent<BoxCollider>().enabled = false;
                    ParkingSpotArray[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Loads Levels/Level_&lt;PlayArea&gt;/LevelObjects_&lt;level&gt; from Resources and places it
    /// at the origin; both branches build the same path.
    /// </summary>
    public void AddLevelObjects()
    {
        if (this.GameSettings.GetComponent<GameSettings>().HasLevelObjects == true)
        {
            if (MS.RandomLevels == false)
            {
                TempLevel = (GameObject)Instantiate(Resources.Load("Levels/Level_" + saves.PlayArea + "/LevelObjects_" + saves.current_lvl, typeof(GameObject)));
				 		}
            else
            {
                TempLevel = (GameObject)Instantiate(Resources.Load("Levels/Level_" + saves.PlayArea + "/LevelObjects_" + saves.current_lvl, typeof(GameObject)));
            }

            TempLevel.transform.position = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Copies the start spot's position and only its yaw onto the vehicle, keeping the vehicle's
    /// own pitch and roll. GameObject.Find sees only active objects, which is why this runs before
    /// HideParkingSpots.
    /// </summary>
    void SetCarPosition()
    {
        Vector3 tmp = Vector3.zero;
        TempCar.transform.position = GameObject.Find("parking_spot_" + saves.current_lvl + "_" + this.GameSettings.GetComponent<GameSettings>().StartAtSpot).transform.position;
        tmp = TempCar.transform.rotation.eulerAngles;
        tmp.y = GameObject.Find("parking_spot_" + saves.current_lvl + "_" + this.GameSettings.GetComponent<GameSettings>().StartAtSpot).transform.rotation.eulerAngles.y;
        TempCar.transform.eulerAngles = tmp;

        // For trucks TempCar is redirected to the Truck_1 cab, which holds the drivable
        // components.
        if (CarType == "Tru")
        {
            TempCar = GameObject.Find("Truck_1");
        }
    }

    /// <summary>
    /// Parks the vehicle with the current CarType, spawns the character beside it, swaps to walking
    /// controls, and only then calls CameraFunction, so that OnFoot is already true and the camera
    /// targets the character.
    /// </summary>
    public void GoWalking()
    {
        VehicleFunction(TempCar, false);
        WalkingCharFunction(true);
        CarControlsFunction(false);
        WalkingControlsFunction(true);
        OnFoot = true;

        
 				CameraFunction("Back");
    }

    public void ExitVehicle()
    {
			// Exit only works below 2 units per second, so the player cannot leave a moving
			// vehicle.
			if(TempCar.rigidbody.velocity.magnitude < 2)
			{
	             GoWalking();
	      }
    }

	  /// <summary>
	  /// Enters the first enterable Player-tagged vehicle within 2 units of the character; a locked
	  /// one opens picklocking instead. Otherwise the character is destroyed and the type comes
	  /// from the first three letters of the name or from Overide (1 car, 2 truck, 3 forklift).
	  /// Overide 4 ends with GoWalking instead of the driving controls.
	  /// </summary>
	  public void EnterVehicle(int Overide = 0)
	  {
		     GameObject[] GetCarList = GameObject.FindGameObjectsWithTag("Player");
		     // Found again by its clone name because GetClosestObject measures from TempCharacter.
		     TempCharacter = GameObject.Find("CharacterPrefab(Clone)");
        
		     GameObject Temp = GetClosestObject(GetCarList);
        
		     if (Temp != null || Overide > 0)
		     {
	 	     	    if(Temp.GetComponent<CarUserControl> ().CarLocked)
	 	 	      {
	 	 	          PicklockFuction(Temp);
	 	 	      }
	 	 	      else
	 	 	      {
		           WalkingCharFunction(false);        
		
		       	   // Names such as "Car_5", "Truck_1" or "ForkLift_1" give "Car", "Tru" and "For".
		       	   if (Temp.name.Substring(0, 3) == "Car" || Overide == 1)
		           {
		                CarType = "Car";
		                // OnFoot is cleared before VehicleFunction so that its CameraFunction call
		                // targets the vehicle rather than the destroyed character.
		                OnFoot = false;
		                VehicleFunction(Temp, true); 
		           }
		
		           if (Temp.name.Substring(0, 3) == "Tru" || Overide == 2)
		           {
		                CarType = "Tru";
		                OnFoot = false;
		                VehicleFunction(Temp, true);
		          }
		
		          if (Temp.name.Substring(0, 3) == "For" || Overide == 3)
		          {
 		               CarType = "For";
		               OnFoot = false;
		               VehicleFunction(Temp, true);
		          }
            
		          if (Overide == 4)
		          {
 		              GoWalking();
		          }
		          else
		          {
              	    CarControlsFunction(true);
		              WalkingControlsFunction(false);
		              OnFoot = false;
		          }
	 	 	      }
		     }
	  }

    /// <summary>
    /// With SET true, spawns the character prefab and makes the camera follow it; with SET false,
    /// destroys the current character if there is one.
    /// </summary>
    public void WalkingCharFunction(bool SET)
    {
        if (SET == true)
        {
            TempCharacter = (GameObject)Instantiate(Resources.Load("Cars/CharacterPrefab", typeof(GameObject)));

            // Beside a vehicle the character is moved to its position, turned to its yaw, stepped
            // 2 units to its own left and set to height -6.8. On a character start with no
            // vehicle, the jail or normal spawn point is used at height -6.7.
            if(TempCar != null)
            {
                TempCharacter.transform.position = TempCar.transform.position;
						    Debug.Log(TempCar.transform.eulerAngles.y);
                TempCharacter.transform.rotation = Quaternion.Euler(0, TempCar.transform.eulerAngles.y, 0);
                TempCharacter.transform.Translate(Vector3.left * 2);
                TempCharacter.transform.position = new Vector3(TempCharacter.transform.position.x, -6.8f, TempCharacter.transform.position.z);
            }
            else if (StartAsCharacter)
            {
                if (PlayerPrefs.GetInt("JailSpawn") == 1)
                {
                    TempCharacter.transform.position = new Vector3(GameObject.Find("JailPlayerSpawnPosition").transform.position.x, -6.7f, GameObject.Find("JailPlayerSpawnPosition").transform.position.z);
                }
                else
                {
                    TempCharacter.transform.position = new Vector3(GameObject.Find("PlayerSpawnPosition").transform.position.x, -6.7f, GameObject.Find("PlayerSpawnPosition").transform.position.z);
                }
            }
            // Applied in every case, so the vehicle's yaw only steers the sideways step above; the
            // constraints are then frozen.
            TempCharacter.transform.rotation = Quaternion.Euler(0, 0, 0);
            TempCharacter.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            GameObject.Find("Car Camera Rig1").GetComponent<AutoCam>().enabled = false;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().enabled = true;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().height = 0f;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().target = TempCharacter.transform;
        }
        else if (SET == false && TempCharacter != null)
        {
            Destroy(TempCharacter);
        }
    }

    /// <summary>
    /// Turns a vehicle into the driven one (SET true) or into a parked prop (SET false) by toggling
    /// its rigidbody, wheels, scripts and audio together; for trucks it also handles the trailer
    /// and doors. TempCar is replaced by Vehicle only when CarType is one of the three known codes.
    /// </summary>
    public void VehicleFunction(GameObject Vehicle, bool SET)
    {
        if (CarType == "Car")
        {
            TempCar = Vehicle;
        }
        else if (CarType == "Tru")
        {
            TempCar = Vehicle;
        }
        else if (CarType == "For")
        {
            TempCar = Vehicle;
        }
        if (SET == true)
        {
            // Non-truck vehicles lose their rigidbody when parked or spawned, so one is added back
            // here, and the vehicle is detached from any trailer parent.
            if (CarType != "Tru")
            {
                TempCar.transform.parent = null;
                if (TempCar.GetComponent<Rigidbody>() == null)
                {
                    TempCar.AddComponent<Rigidbody>();
                }
            }
            CameraFunction("Back");
            TempCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            TempCar.GetComponent<Rigidbody>().useGravity = true;
        }
        else
        {
            // A car parked inside the trailer is parented to Trailer_1 so it moves with it, and is
            // kept in TempCarInTrailer.
            if (TempCar.GetComponent<ParkingSpot>().InsideTrailer == true)
            {
                TempCar.transform.parent = GameObject.Find("Trailer_1").transform;
                TempCarInTrailer = TempCar;
            }
            else
            {
                TempCarInTrailer = null;
            }
            // The truck keeps its rigidbody and is made kinematic further down instead.
            if (CarType != "Tru")
            {
                Destroy(TempCar.GetComponent<Rigidbody>());
            }
        }
        // The switches below apply to all vehicle types and mirror each other between entering and
        // leaving.
        TempCar.GetComponent<CarUserControl>().CarActive = SET;
        TempCar.transform.Find("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = SET;

        TempCar.transform.Find("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Front Left").GetComponent<Wheel>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Front Right").GetComponent<Wheel>().enabled = SET;

        // Gear is reset to 1 and the HUD sprite to gearboxGo both on entering and on leaving.
        TempCar.GetComponent<CarController>().GearMode = 1;
        GameObject.Find("GearBoxbg").GetComponent<UISprite>().spriteName = "gearboxGo";

        TempCar.GetComponent<CarUserControl>().LenseFlare_1.SetActive(false);
        TempCar.GetComponent<CarUserControl>().LenseFlare_2.SetActive(false);

        // On exit every non-null audio source is stopped; on entry the sources are restarted only
        // when EngineSource exists.
        if(SET == false)
        {
            if(TempCar.GetComponent<CarAudio>().EngineSource != null)
            {
                TempCar.GetComponent<CarAudio>().EngineSource.Stop();
            }
            if (TempCar.GetComponent<CarAudio>().BrakeSource != null)
            {
                TempCar.GetComponent<CarAudio>().BrakeSource.Stop();
            }
            if (TempCar.GetComponent<CarAudio>().ThrottleSource != null)
            {
                TempCar.GetComponent<CarAudio>().ThrottleSource.Stop();
            }
            if (TempCar.GetComponent<CarAudio>().skidSource != null)
            {
                TempCar.GetComponent<CarAudio>().skidSource.Stop();
            }
        }
        else
        {
            if (TempCar.GetComponent<CarAudio>().EngineSource != null)
            {
                if (TempCar.GetComponent<CarAudio>().EngineSource != null)
                {
                    TempCar.GetComponent<CarAudio>().EngineSource.Play();
                }
                if (TempCar.GetComponent<CarAudio>().BrakeSource != null)
                {
                    TempCar.GetComponent<CarAudio>().BrakeSource.Play();
                }
                if (TempCar.GetComponent<CarAudio>().ThrottleSource != null)
                {
                    TempCar.GetComponent<CarAudio>().ThrottleSource.Play();
                }
                if (TempCar.GetComponent<CarAudio>().skidSource != null)
                {
                    TempCar.GetComponent<CarAudio>().skidSource.Play();
                }
            }
        }
        
        
        TempCar.GetComponent<CarController>().enabled = SET;
        TempCar.GetComponent<CarUserControl>().enabled = SET;
        TempCar.GetComponent<CarAudio>().enabled = SET;
        TempCar.GetComponent<ParkingSpot>().enabled = SET;
        
        // Truck extras: find Trailer_1, hinge it on entry if it has no joint yet, make both bodies
        // kinematic on exit, and keep the trailer's front wheels disabled in both cases.
        if (CarType == "Tru")
        {
            if (GameObject.Find("Trailer_1") != null)
            {
                HasTrailer = true;
                TempTrailer = GameObject.Find("Trailer_1");
            }
            if (HasTrailer == true)
            {
                if (SET == true && TempTrailer.GetComponent<HingeJoint>() == null)
                {
                    AttachTrailer();
                }
                // Trailer constraints are always cleared; isKinematic follows !SET, so a parked
                // truck and trailer are not moved by physics.
                TempTrailer.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                TempTrailer.GetComponent<Rigidbody>().isKinematic = !SET;

                TempTrailer.transform.Find("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
                TempTrailer.transform.Find("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
                TempTrailer.transform.Find("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = false;
                TempTrailer.transform.Find("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = false;

                TempTrailer.transform.Find("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
                TempTrailer.transform.Find("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
                TempTrailer.transform.Find("Wheel Hub Front Left").GetComponent<Wheel>().enabled = false;
                TempTrailer.transform.Find("Wheel Hub Front Right").GetComponent<Wheel>().enabled = false;

                // The cab follows the same rule, since trucks keep their rigidbody when parked.
                TempCar.GetComponent<Rigidbody>().isKinematic = !SET;

                // Leaving the truck on a mission opens the doors and lowers the ramp; entering
                // closes them; leaving without a mission leaves them as they were.
                if (HasMission && SET == false)
                {
                    TruckOpenDoor.SetActive(!SET);
                    TruckClosedDoor.SetActive(SET);
                    TruckRamp.SetActive(!SET);
                }
                else if (SET == true)
                {
                    TruckOpenDoor.SetActive(!SET);
                    TruckClosedDoor.SetActive(SET);
                    TruckRamp.SetActive(!SET);
                }
            }
        }
    }

    /// <summary>
    /// Enables or disables the driving HUD (steering, brake, gas, gearbox, top camera) by finding
    /// each object by name. WalkingControlsFunction is its mirror, so the paired calls with
    /// opposite flags give the same result.
    /// </summary>
    public void CarControlsFunction(bool SET)
    {
        GameObject.Find("SteeringWheel").GetComponent<BoxCollider>().enabled = SET;
        GameObject.Find("steeringwheelbg").GetComponent<UISprite>().enabled = SET;
        GameObject.Find("BrakeButton").GetComponent<BoxCollider>().enabled = SET;
        GameObject.Find("brakebg").GetComponent<UISprite>().enabled = SET;
        GameObject.Find("GasButton").GetComponent<BoxCollider>().enabled = SET;
        GameObject.Find("gasbg").GetComponent<UISprite>().enabled = SET;
        GameObject.Find("GearBox").GetComponent<BoxCollider>().enabled = SET;
        GameObject.Find("GearBoxbg").GetComponent<UISprite>().enabled = SET;
        GameObject.Find("CamTop").GetComponent<BoxCollider>().enabled = SET;
        GameObject.Find("CamTopbg").GetComponent<UISprite>().enabled = SET;



        // The joystick state is always the inverse of the driving buttons.
        GameObject.Find("Single Joystick").GetComponent<GUITexture>().enabled = !SET;
        GameObject.Find("Single Joystick").GetComponent<Joystick>().enabled = !SET;
    }

    public void WalkingControlsFunction(bool SET)
    {
        GameObject.Find("SteeringWheel").GetComponent<BoxCollider>().enabled = !SET;
        GameObject.Find("steeringwheelbg").GetComponent<UISprite>().enabled = !SET;
        GameObject.Find("BrakeButton").GetComponent<BoxCollider>().enabled = !SET;
        GameObject.Find("brakebg").GetComponent<UISprite>().enabled = !SET;
        GameObject.Find("GasButton").GetComponent<BoxCollider>().enabled = !SET;
        GameObject.Find("gasbg").GetComponent<UISprite>().enabled = !SET;
        GameObject.Find("GearBox").GetComponent<BoxCollider>().enabled = !SET;
        GameObject.Find("GearBoxbg").GetComponent<UISprite>().enabled = !SET;
        GameObject.Find("CamTop").GetComponent<BoxCollider>().enabled = !SET;
        GameObject.Find("CamTopbg").GetComponent<UISprite>().enabled = !SET;


        GameObject.Find("Single Joystick").GetComponent<GUITexture>().enabled = SET;
        GameObject.Find("Single Joystick").GetComponent<Joystick>().enabled = SET;
    }




    /// <summary>
    /// Sets the follow distance by vehicle (car 7, truck 25, forklift 9, on foot 6), makes the rig
    /// follow the character or the vehicle, then sets GotoBack or GotoFront for "Back" or "Front",
    /// or clears the HUD view flags for "None". Any other string changes only distance and target.
    /// </summary>
    public void CameraFunction(string dir, bool FirstSet = false)
    {
        if (CarType == "Car")
        {
            PCFW.originalDist = 7f;
        }

        if (CarType == "Tru")
        {
            PCFW.originalDist = 25f;
        }

        if (CarType == "For")
        {
            PCFW.originalDist = 9f;
        }
        // On foot TempCharacter must exist; while driving TempCar must.
        if (OnFoot == true)
        {

            GameObject.Find("Car Camera Rig1").GetComponent<AutoCam>().enabled = false;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().enabled = true;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().height = 0f;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().target = TempCharacter.transform;
        }
        else
        {
            GameObject.Find("Car Camera Rig1").GetComponent<AutoCam>().enabled = false;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().enabled = true;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().height = 0f;
            GameObject.Find("Car Camera Rig1").GetComponent<SmoothFollowCS>().target = TempCar.transform;
        }

        

        // Checked after the vehicle distances, so walking always uses 6.
        if(OnFoot)
        {
            PCFW.originalDist = 6f;
        }

        if (dir == "Back")
        {
            GameObject UIRoot = GameObject.Find("UI Root");
            UIRoot.GetComponent<HUD_CameraScript>().GotoGarage = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoBack = true;
            UIRoot.GetComponent<HUD_CameraScript>().GotoFront = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoLeft = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoRight = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoTop = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoTrailerView = false;
        }
        if (dir == "Front")
        {
            GameObject UIRoot = GameObject.Find("UI Root");
            UIRoot.GetComponent<HUD_CameraScript>().GotoGarage = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoBack = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoFront = true;
            UIRoot.GetComponent<HUD_CameraScript>().GotoLeft = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoRight = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoTop = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoTrailerView = false;
        }
        if (dir == "None")
        {
            GameObject UIRoot = GameObject.Find("UI Root");
            UIRoot.GetComponent<HUD_CameraScript>().GotoGarage = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoBack = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoFront = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoLeft = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoRight = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoTop = false;
            UIRoot.GetComponent<HUD_CameraScript>().GotoTrailerView = false;
        }
        if (dir == "Start")
        {
            // The recursive "None" call clears the HUD flags; the distance 25 set here is where
            // the FixedUpdate pull-in starts, and the pivot is aimed at HCS.StartCamPosition.
            CameraFunction("None", true);
            PCFW.originalDist = 25f; 
            this.transform.Find("Car Camera Rig1").transform.Find("Pivot").transform.Find("Pivot").transform.localEulerAngles = HCS.StartCamPosition;
        }
    }

    /// <summary>
    /// Joins Trailer_1 to the Truck_1 rigidbody with a hinge around the vertical axis, swinging at
    /// most 90 degrees each way, with a near-zero spring and damper so it pivots almost freely.
    /// VehicleFunction calls it only when the trailer has no HingeJoint yet.
    /// </summary>
    public void AttachTrailer()
    {
        Debug.Log("Trailer_1");
        if (GameObject.Find("Trailer_1") != null)
        {
            HasTrailer = true;
            TempTrailer = GameObject.Find("Trailer_1");
        }

        if (HasTrailer)
        {
            JointSpring tmpspring;
            tmpspring = new JointSpring();
            tmpspring.spring = 0.0001f;
            tmpspring.damper = 0.0001f;

            JointLimits tmplimits;
            tmplimits = new JointLimits();
            tmplimits.min = -90.0f;
            tmplimits.max = 90.0f;

            TempTrailer.AddComponent<HingeJoint>();
            // Uses the legacy rigidbody shortcut of Truck_1, so the cab must already be in the
            // scene.
            TempTrailer.GetComponent<HingeJoint>().connectedBody = GameObject.Find("Truck_1").rigidbody;
            TempTrailer.GetComponent<HingeJoint>().axis = new Vector3(0, 1, 0);
            TempTrailer.GetComponent<HingeJoint>().useSpring = true;
            TempTrailer.GetComponent<HingeJoint>().spring = tmpspring;
            TempTrailer.GetComponent<HingeJoint>().useLimits = true;
            TempTrailer.GetComponent<HingeJoint>().limits = tmplimits;
        }
    }

    /// <summary>
    /// Sets a StartAs flag from a code. In fixed levels StartAsVehicle[level-1].v[TimesParked]
    /// gives 1 car, 2 truck, 3 forklift or 4 character; level 3 before any park reads row 2, entry
    /// 0. In random-level mode only GameSettings.StartAsCharacter chooses between character and
    /// car.
    /// </summary>
    public void CheckStartingVehicle()
    {
        if(GameSettings == null)
        {
            GameSettings = GameObject.Find("GAME_SETTINGS");
        }

        MS = GameObject.Find("MENU_SETTINGS").GetComponent<MenuSettings>();
        if (!MS.RandomLevels)
        {
            if (GameSettings.GetComponent<GameSettings>().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 1)
            {
                StartAsCar = true;
            }

            if (GameSettings.GetComponent<GameSettings>().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 2)
            {
                StartAsTruck = true;
            }

            if (GameSettings.GetComponent<GameSettings>().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 3)
            {
                StartAsForkLift = true;
            }

            if (GameSettings.GetComponent<GameSettings>().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 4)
            {
                StartAsCharacter = true;
            }
        }
        else
        {
            if (GameSettings.GetComponent<GameSettings>().StartAsCharacter == false)
            {
                StartAsCar = true;
            }
            else if(GameSettings.GetComponent<GameSettings>().StartAsCharacter == true)
            {
                StartAsCharacter = true;
            }
        }
    }

    /// <summary>
    /// Intro camera timer and start flags; the StartAs flags are private and only
    /// CheckStartingVehicle sets them.
    /// </summary>
    float SecToStart = 0f;
    [HideInInspector]
    public bool StartSwitch = false;
    bool StartAsCar = false;
    bool StartAsTruck = false;
    bool StartAsForkLift = false;
    bool StartAsCharacter = false;

    /// <summary>
    /// Ends the intro: stops the timer and the HUD start swing, releases the frozen start vehicle
    /// through VehicleFunction (skipped on a character start), and lifts the pause set in
    /// StartAFTERCOROUTINE.
    /// </summary>
    public void StartCarFunction()
    {
        
        SecToStart = 0f;
        StartSwitch = false;
        HCS.GotoStartBack = false;
        if (!StartAsCharacter)
        {
            VehicleFunction(TempCar, true);
        }
        
        saves.Pause = false;
    }

    public GameObject NGUI_CasinoScreen;

    /// <summary>
    /// Found in Start; HCS carries the HUD camera flags and PCFW the follow distance originalDist.
    /// </summary>
    HUD_CameraScript HCS;
    ProtectCameraFromWallClip PCFW;

    /// <summary>
    /// Spawns a parked vehicle of Type 1 (random car), 2 (truck) or 3 (forklift) and disables its
    /// wheels, scripts and audio. RandomStart below 9 draws spawn spots from CSP1 only, 9 or above
    /// from CSP1 and CSP2 together. The local TempCar shadows the field, so the driven vehicle is
    /// untouched; MissionCar is set only when MissionCarB is true.
    /// </summary>
    public void SpawnDrivableCar(int Type, int RandomStart = 1, int RandomEnd = 21, bool MissionCarB = false)
    {
        GameObject[] ListToSpawn = null;
        if (RandomStart < 5)
        {
            ListToSpawn = CSP1;
        }
        else if (RandomStart < 9)
        {
            ListToSpawn = CSP1;
        }
        else if (RandomStart < 13)
        {
            ListToSpawn = CSP1;
            ListToSpawn = ListToSpawn.Concat(CSP2).ToArray();
        }
        else if (RandomStart < 17)
        {
            ListToSpawn = CSP1;
            ListToSpawn = ListToSpawn.Concat(CSP2).ToArray();
        }
        else
        {
            ListToSpawn = CSP1;
            ListToSpawn = ListToSpawn.Concat(CSP2).ToArray();
        }
		
				// Drawn before the type is checked; the truck path never uses it.
				int ran = Random.Range(0, ListToSpawn.Length);
        GameObject TempCar = null;
        if (Type == 1)
        {
            // Random.Range with ints excludes the upper bound, so (1, 21) picks Car_1 through
            // Car_20.
            int RandomCar = Random.Range(RandomStart, RandomEnd);
            TempCar = (GameObject)Instantiate(Resources.Load("Cars/Car_" + RandomCar, typeof(GameObject)));
        }
		    if (Type == 2)
        {
            TempCar = (GameObject)Instantiate(Resources.Load("Cars/TruckTrailerPrefab", typeof(GameObject)));
            TruckOpenDoor = GameObject.Find("TruckDoorsOpen");
            TruckClosedDoor = GameObject.Find("TruckDoorsClosed");
            TruckRamp = GameObject.Find("TruckRamp");
            TruckOpenDoor.SetActive(true);
            TruckClosedDoor.SetActive(false);
            TruckRamp.SetActive(true);
					}
		    
		    if (Type == 3)
        {
            TempCar = (GameObject)Instantiate(Resources.Load("Cars/ForkLift_1", typeof(GameObject)));
        }

		 		if(Type != 2)
 				{
 				    TempCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
 				    TempCar.GetComponent<Rigidbody>().useGravity = false;
 				    Vector3 Rotation = TempCar.transform.rotation.eulerAngles;
 				    // While the tutorial UI exists, the vehicle goes to a fixed position facing
 				    // 180 degrees instead of to a spawn spot.
 				    if(GameObject.Find("NGUI_Tutorial") != null)
 				    {
 				        TempCar.transform.position = new Vector3(704.6f, -7f, 852.3f);
 				        Rotation.y = 180f;
 				    }
 				    else
 				    {
 				        TempCar.transform.position = ListToSpawn[ran].transform.position;
 				        Rotation.y = ListToSpawn[ran].transform.rotation.eulerAngles.y;
 				    }
 				    TempCar.transform.eulerAngles = Rotation;
 				}
    // The truck ignores the spawn lists and uses the jail or normal truck spawn point, copying its
    // yaw and forcing height -6.35.
    if (Type == 2)
    {
        Vector3 Rotation = TempCar.transform.rotation.eulerAngles;
        if (PlayerPrefs.GetInt("JailSpawn") == 1)
        {
            TempCar.transform.position = GameObject.Find("JailTruckSpawnPosition").transform.position;
            Rotation.y = GameObject.Find("JailTruckSpawnPosition").transform.rotation.eulerAngles.y;
        }
        else 
        {
            TempCar.transform.position = GameObject.Find("TruckSpawnPosition").transform.position;
            Rotation.y = GameObject.Find("TruckSpawnPosition").transform.rotation.eulerAngles.y;
        }
        
        TempCar.transform.eulerAngles = Rotation;
        TempCar.transform.position = new Vector3(TempCar.transform.position.x, -6.35f, TempCar.transform.position.z);
    }



    	    if(Type == 1)
    	    {
    	        // Random cars start locked, so entering one leads to picklocking first.
    	        TempCar.GetComponent<CarUserControl>().CarLocked = true;
    	        TempCar.GetComponent<CarUserControl>().RandomizeCar();
    	    }
    	    
		 		// For the truck, the components below are switched on the Truck_1 cab, which keeps
		 		// its rigidbody.
		 		if(Type == 2)
 				{
					TempCar = GameObject.Find("Truck_1");
				}
 				else
 				{
 		       // Removing the rigidbody keeps parked vehicles fixed; VehicleFunction adds a new
 		       // one on entry.
 		       Destroy(TempCar.GetComponent<Rigidbody>());
 				}
		   
		 		TempCar.transform.Find("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = false;
 				TempCar.transform.Find("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = false;
 				TempCar.transform.Find("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = false;
 				TempCar.transform.Find("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = false;
 				
 				TempCar.transform.Find("Wheel Hub Back Left").GetComponent<Wheel>().enabled = false;
 				TempCar.transform.Find("Wheel Hub Back Right").GetComponent<Wheel>().enabled = false;
 				TempCar.transform.Find("Wheel Hub Front Left").GetComponent<Wheel>().enabled = false;
 				TempCar.transform.Find("Wheel Hub Front Right").GetComponent<Wheel>().enabled = false;

        TempCar.GetComponent<CarUserControl>().NoStartFunction = true;
		    TempCar.GetComponent<CarController>().enabled = false;
 				TempCar.GetComponent<CarUserControl>().enabled = false;
 				TempCar.GetComponent<CarAudio>().enabled = false;
        TempCar.GetComponent<ParkingSpot>().enabled = false;
        
        if(MissionCarB == true)
        {
            MissionCar = TempCar;
        }
    }

    /// <summary>
    /// Leaves jail: stops and disables the countdown and sets its value back to 300, stores the
    /// current scene name and load number 4 in PlayerPrefs, then opens the loading screen with
    /// OpenClose(2).
    /// </summary>
    public void FinishedJail()
    {
        InJail = false;
        GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().StopTimer();
        GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().AmmountOfSecondsForCountDown = 300;
        GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().enabled = false;
        PlayerPrefs.SetString("PreviousScene", Application.loadedLevelName);
        PlayerPrefs.SetInt("LoadSceneNumber", 4);
        GameObject NGUI_TMPLoadingScreen = GameObject.Find("NGUI_LoadingUP");
        NGUI_TMPLoadingScreen.GetComponent<LoadingScreen>().OpenClose(2);
    }
    /// <summary>
    /// Sets JailSpawn so the next session places the character and truck at the jail points
    /// (StartGame clears it afterwards). It also drops the mission, closes picklocking, shows the
    /// jail screen and starts the countdown at 180. House ads start only if that object exists.
    /// </summary>
    public void GoToJail()
    {
        PlayerPrefs.SetInt("JailSpawn", 1);
        HasMission = false;
        InJail = true;
        JailScreen.SetActive(true);
        this.Picklocking = false;
        this.PicklockingScreen.SetActive(false);

        GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().enabled = true;
        GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().AmmountOfSecondsForCountDown = 180;
        GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().SetupTimer();
		
        if (GameObject.Find("HouseAds") != null)
        {
            GameObject.Find("HouseAds").GetComponent<houseadnew>().StartAds();
        }
    }
    /// <summary>
    /// Opens picklocking for the given car, handing it to PicklockingScript before SetDif runs.
    /// </summary>
    public void PicklockFuction(GameObject Car)
    {
        
        this.Picklocking = true;
        this.PicklockingScreen.SetActive(true);
        GameObject.Find("UI Root").GetComponent<PicklockingScript>().TempCar = Car;
        GameObject.Find("UI Root").GetComponent<PicklockingScript>().SetDif();
    }
    public void ExitPicklockFunction()
    {
        this.Picklocking = false;
        this.PicklockingScreen.SetActive(false);
    }
    /// <summary>
    /// Only clears the lock, so the next EnterVehicle on this car goes straight to driving; the
    /// picklock screen is closed separately by ExitPicklockFunction.
    /// </summary>
    public void UnlockCar(GameObject Car)
    {
        Car.GetComponent<CarUserControl>().CarLocked = false;
    }

    /// <summary>
    /// Returns the first candidate in array order whose horizontal distance to the character is
    /// under 2 units, not the nearest one. Trailer_1 and objects whose CarUserControl.CanEnter is
    /// false are skipped; returns null when none qualify.
    /// </summary>
    GameObject GetClosestObject(GameObject[] Objects)
    {
        GameObject ClosestObject = null;
				
        foreach (GameObject go in Objects)
        {
            if(go.name != "Trailer_1")
            if(go.GetComponent<CarUserControl>().CanEnter)
            {
                // The character's height is replaced by the object's y, so only the horizontal gap
                // counts; a car 1.5 units away across the ground qualifies whatever the height
                // difference.
                float curDistance = Vector3.Distance(go.transform.position, new Vector3(this.TempCharacter.transform.position.x, go.transform.position.y, this.TempCharacter.transform.position.z));

                Debug.Log(curDistance);
                if (curDistance < 2f)
                {
                    ClosestObject = go;
                    break;
                }
            }
        }
        return ClosestObject;
    }

    /// <summary>
    /// Collects pedestrian waypoints 10 to 150 units from the player, keeping on-screen ones only
    /// beyond 70, then moves each off-screen pedestrian onto a random candidate and restarts its
    /// walk. Each candidate is used at most once per pass, and the work yields a frame after every
    /// third step, so one pass spans several frames.
    /// </summary>
    IEnumerator CheckPedestrians()
    {
        int skip = 0;
        List<GameObject> InRangeList = new List<GameObject>();
        // Taken from the Main Camera, so waypoints and pedestrians are judged by what that camera
        // sees.
        planes = GeometryUtility.CalculateFrustumPlanes(GameObject.Find("Main Camera").GetComponent<Camera>());
        if (WaypointListPedestrian.Length > 0)
        {
            foreach (GameObject wp in WaypointListPedestrian)
            {
                float curDistance = 0f;
                // Walking with no character leaves the distance at 0, which fails the >10 test,
                // and OnFoot is reset so later waypoints measure from the vehicle.
                if (OnFoot)
                {
                    if (TempCharacter != null)
                    {
                        curDistance = Vector3.Distance(wp.transform.position, TempCharacter.transform.position);
                    }
                    else
                    {
                        Debug.Log("ONFOOT IS FALSE DUE NO CHARACTER FOUND IN CHECKPedestrian");
                        OnFoot = false;
                    }
                }
                else
                {
                    curDistance = Vector3.Distance(wp.transform.position, TempCar.transform.position);
                }
                // A waypoint 50 units away is kept only if off screen, one 100 away is kept either
                // way, and one at 8 or 160 is dropped.
                if (curDistance < 150 && curDistance > 10)
                {

                    if (GeometryUtility.TestPlanesAABB(planes, wp.renderer.bounds))
                    {
                        if (curDistance > 70)
                        {
                            InRangeList.Add(wp);
                        }
                    }
                    else
                    {
                        InRangeList.Add(wp);
                    }
                }
                
                // skip cycles 0, 1, 2, so every third waypoint yields one frame.
                if(skip == 2)
                {
                    skip = 0;
                    yield return null;
                }
                else
                {
                    skip++;
                }
            }

            // Pedestrian_List is null until StartGame fills it about a second into play.
            if (InRangeList.Count > 0 && Pedestrian_List != null)
            {
                yield return null;
                yield return null;
                foreach (GameObject ai in Pedestrian_List)
                {
                    if (InRangeList.Count > 0)
                    {
                        if (ai != null)
                        {
                            // Pedestrians currently on screen stay where they are.
                            if (GeometryUtility.TestPlanesAABB(planes, ai.GetComponent<PedestrianScript>().Box.renderer.bounds))
                            {

                            }
                            else
                            {
                                int ran = Random.Range(0, InRangeList.Count);

                                #region DoubleTestRandomNumber
                                // A drawn candidate that is on screen and within 90 units of the
                                // player is dropped and redrawn, at most twice; the second redraw
                                // is used without a further check.
                                if (GeometryUtility.TestPlanesAABB(planes, InRangeList[ran].renderer.bounds))
                                {
                                    if (OnFoot)
                                    {
                                        if (Vector3.Distance(InRangeList[ran].transform.position, TempCharacter.transform.position) < 90)
                                        {
                                            InRangeList.RemoveAt(ran);
                                            ran = Random.Range(0, InRangeList.Count);
                                        }
                                    }
                                    else
                                    {
                                        if (Vector3.Distance(InRangeList[ran].transform.position, TempCar.transform.position) < 90)
                                        {
                                            InRangeList.RemoveAt(ran);
                                            ran = Random.Range(0, InRangeList.Count);
                                        }
                                    }
                                }

                                if (InRangeList.Count > 0 && GeometryUtility.TestPlanesAABB(planes, InRangeList[ran].renderer.bounds))
                                {
                                    if (OnFoot)
                                    {
                                        if (Vector3.Distance(InRangeList[ran].transform.position, TempCharacter.transform.position) < 90)
                                        {
                                            InRangeList.RemoveAt(ran);
                                            ran = Random.Range(0, InRangeList.Count);
                                        }
                                    }
                                    else
                                    {
                                        if (Vector3.Distance(InRangeList[ran].transform.position, TempCar.transform.position) < 90)
                                        {
                                            InRangeList.RemoveAt(ran);
                                            ran = Random.Range(0, InRangeList.Count);
                                        }
                                    }
                                }
                                #endregion
                                if (InRangeList.Count == 0) break; // all in reach were in sight and near
                                // Walking state is reset before the pedestrian is moved 0.4 units
                                // below the waypoint, turned to its yaw, and given a looping walk
                                // animation.
                                ai.GetComponent<PedestrianScript>().enabled = true;

                                ai.GetComponent<PedestrianScript>().Turning = false;
                                ai.GetComponent<PedestrianScript>().TurnedAmmount = 0;
                                ai.GetComponent<PedestrianScript>().dirNum = 0;

                                ai.GetComponent<PedestrianScript>().tmp = InRangeList[ran].transform.rotation.eulerAngles;
                                ai.transform.position = InRangeList[ran].transform.position;
                                ai.transform.Translate(Vector3.up * -0.4f);
                                ai.transform.rotation = Quaternion.Euler(0, InRangeList[ran].transform.eulerAngles.y, 0);
                                ai.GetComponent<PedestrianScript>().TurnBackwards = false;
                                ai.GetComponent<PedestrianScript>().Paused = false;
                                ai.GetComponent<PedestrianScript>().CanGetWP = false;
                                ai.GetComponent<PedestrianScript>().Crashed = false;
                                ai.GetComponent<Animation>().Play("walk");
                                ai.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                                // Removing the used waypoint stops two pedestrians from landing on
                                // one spot in the same pass.
                                InRangeList.RemoveAt(ran);
                            }
                            if(skip == 2)
                            {
                                skip = 0;
                                yield return null;
                            }
                            else
                            {
                                skip++;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Does the same work as CheckPedestrians for AI cars, with a 20 to 150 unit band and on-screen
    /// waypoints kept only beyond 90. It is skipped while saves.Pause is set, so nothing moves
    /// during the intro. Cars are placed 1.1 units below the waypoint and turned 180 degrees from
    /// its yaw.
    /// </summary>
    IEnumerator CheckTraffic()
    {
        int skip = 0;

        if (!saves.Pause)
        {

            List<GameObject> InRangeList = new List<GameObject>();
            planes = GeometryUtility.CalculateFrustumPlanes(GameObject.Find("Main Camera").GetComponent<Camera>());

            if (WaypointList != null)
            {
                if (WaypointList.Length > 0)
                {

                    foreach (GameObject wp in WaypointList)
                    {
                        float curDistance = 0f;
                
                        // Both branches use the same distance band; only the trailer branch resets
                        // OnFoot when the character is missing, and either way a missing character
                        // leaves the distance at 0, which the >20 test rejects.
                        if (TempTrailer != null)
                        {
                            if (OnFoot)
                            {
                                if (TempCharacter != null)
                                {
                                    curDistance = Vector3.Distance(wp.transform.position, TempCharacter.transform.position);
                                }
                                else
                                {
                                    Debug.Log("ONFOOT IS FALSE DUE NO CHARACTER FOUND IN CHECKTRAFFIC");
                                    OnFoot = false;
                                }
                            }
                            else
                            {
                                curDistance = Vector3.Distance(wp.transform.position, TempCar.transform.position);
                            }

                            // A waypoint 60 units away is kept only if off screen, one 120 away is
                            // kept either way, and one at 15 or 160 is dropped.
                            if (curDistance < 150 && curDistance > 20)
                            {

                                if (GeometryUtility.TestPlanesAABB(planes, wp.renderer.bounds))
                                {
                                    if (curDistance > 90)
                                    {
                                        InRangeList.Add(wp);
                                    }
                                }
                                else
                                {
                                    InRangeList.Add(wp);
                                }
                            }
                        }
                        else
                        {
                            if (OnFoot)
                            {
                                if (TempCharacter != null)
                                {
                                    curDistance = Vector3.Distance(wp.transform.position, TempCharacter.transform.position);
                                }
                            }
                            else
                            {
                                curDistance = Vector3.Distance(wp.transform.position, TempCar.transform.position);
                            }
                            if (curDistance < 150 && curDistance > 20)
                            {

                                if (GeometryUtility.TestPlanesAABB(planes, wp.renderer.bounds))
                                {
                                    if (curDistance > 90)
                                    {

                                        InRangeList.Add(wp);
                                    }
                                }
                                else
                                {
                                    InRangeList.Add(wp);
                                }
                            }
                        }
                        if(skip == 2)
                        {
                            skip = 0;
                            yield return null;
                        }
                        else
                        {
                            skip++;
                        }
                    }
                    // Only cars in AI_Car_List are moved, and the pass ends early once the
                    // candidates run out.
                    if (InRangeList.Count > 0)
                    {
                        foreach (GameObject ai in AI_Car_List)
                        {
                            if (InRangeList.Count > 0)
                            {
                                // AI cars currently visible are left in place.
                                if (GeometryUtility.TestPlanesAABB(planes, ai.renderer.bounds))
                                {
                                }
                                else
                                {
                                    int ran = Random.Range(0, InRangeList.Count);

                                    #region DoubleTestRandomNumber
                                    // Same two-try redraw of on-screen, nearby candidates as in
                                    // CheckPedestrians.
                                    if (GeometryUtility.TestPlanesAABB(planes, InRangeList[ran].renderer.bounds))
                                    {
                                        if (OnFoot)
                                        {
                                            if (Vector3.Distance(InRangeList[ran].transform.position, TempCharacter.transform.position) < 90)
                                            {
                                                InRangeList.RemoveAt(ran);
                                                ran = Random.Range(0, InRangeList.Count);
                                            }
                                        }
                                        else
                                        {
                                            if (Vector3.Distance(InRangeList[ran].transform.position, TempCar.transform.position) < 90)
                                            {
                                                InRangeList.RemoveAt(ran);
                                                ran = Random.Range(0, InRangeList.Count);
                                            }
                                        }
                                    }

                                    if (InRangeList.Count > 0 && GeometryUtility.TestPlanesAABB(planes, InRangeList[ran].renderer.bounds))
                                    {
                                        if (OnFoot)
                                        {
                                            if (Vector3.Distance(InRangeList[ran].transform.position, TempCharacter.transform.position) < 90)
                                            {
                                                InRangeList.RemoveAt(ran);
                                                ran = Random.Range(0, InRangeList.Count);
                                            }
                                        }
                                        else
                                        {
                                            if (Vector3.Distance(InRangeList[ran].transform.position, TempCar.transform.position) < 90)
                                            {
                                                InRangeList.RemoveAt(ran);
                                                ran = Random.Range(0, InRangeList.Count);
                                            }
                                        }
                                    }
                                    #endregion
                                    if (InRangeList.Count == 0) break; // all in reach were in sight and near
                                    ai.GetComponent<CarAI_Basic>().enabled = true;
                                    ai.GetComponent<CarAI_Basic>().Crashed = false;
                                    ai.GetComponent<CarAI_Basic>().Turning = false;
                                    ai.GetComponent<CarAI_Basic>().TurnedAmmount = 0f;
                                    ai.GetComponent<CarAI_Basic>().dirNum = 0;
                                    ai.GetComponent<CarAI_Basic>().TakeWP = false;
                                    ai.GetComponent<CarAI_Basic>().tmp = InRangeList[ran].transform.rotation.eulerAngles;
                                    ai.transform.position = InRangeList[ran].transform.position;
                                    ai.transform.Translate(Vector3.up * -1.1f);
                                    // Adding 180 turns the car to face opposite to the waypoint's
                                    // facing.
                                    ai.transform.rotation = Quaternion.Euler(0, InRangeList[ran].transform.eulerAngles.y + 180, 0);
                                    InRangeList.RemoveAt(ran);
                                }
                                if(skip == 2)
                                {
                                    skip = 0;
                                    yield return null;
                                }
                                else
                                {
                                    skip++;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawn spots gathered from the CarSpawnSpot_1 and CarSpawnSpot_2 tags in StartGame;
    /// SpawnDrivableCar picks from them.
    /// </summary>
    GameObject[] CSP1;
    GameObject[] CSP2;
    public GameObject GarageHouseAds;
    public GameObject PauseMenuHouseAds;
    public GameObject ShopMenuHouseAds;
    public GameObject DealerMenuHouseAds;

    /// <summary>
    /// Groups digits with dots by string length: 1234 gives "1.234", 12345 gives "12.345", 123456
    /// gives "123.456", and 1234567 becomes "1.234567" and then "1.234.567". Shorter or longer
    /// strings are returned unchanged.
    /// </summary>
    string TurnIntToString(int Number)
    {
        string value = Number.ToString();
        if (value.Length == 4)
        {
            value = value.Insert(1, ".");
        }
        else if (value.Length == 5)
        {
            value = value.Insert(2, ".");
        }
        else if (value.Length == 6)
        {
            value = value.Insert(3, ".");
        }
        else if (value.Length == 7)
        {
            value = value.Insert(1, ".");
            value = value.Insert(5, ".");
        }
        return value;
    }
}
