/*
 * Turns the on-screen NGUI controls (gas and brake paddles, steering wheel, gear toggle, forklift
 * buttons, pause and shop) into state that other scripts read, and eases the car's camera pivot
 * between preset local Euler orientations. Button handlers mostly just set flags. Update turns the
 * tracked steering touch into wheelAngle and wheelAngleScaledToOne and toggles pause on Escape.
 * FixedUpdate moves the pivot one lerp step per physics tick for each raised Goto flag, clears
 * that flag once every axis is within RoughlyEqual's tolerance, and animates the paddles and
 * forklift arms. Pause state is mirrored in saves.Pause and the PlayerPrefs key "PopOpen", and
 * several handlers do nothing unless "PopOpen" is 0. Start must run before any handler, because it
 * resolves MCS, TCO, Cam, the paddles and GAMESETTINGS by scene name.
 */
using UnityEngine;


public class HUD_CameraScript : MonoBehaviour
{
	/// <summary>
	/// Shared game state: Pause, CarVel, level_comp and level_failed are read or written here, and
	/// more_games_fun is called on it.
	/// </summary>
	public Save_score saves;
	/// <summary>
	/// Start overwrites any inspector value with the inner "Pivot" object of the car's camera rig.
	/// That object also carries TCO.
	/// </summary>
	public GameObject Cam;
	private GameObject GAMESETTINGS;
	
	/// <summary>
	/// While a Goto flag is true, FixedUpdate moves Cam toward its target. Several flags can be
	/// true at once; the blocks run in a fixed order, so in the same tick a later block (for
	/// example GotoBack) writes over what an earlier one (GotoTop) set.
	/// </summary>
	public bool GotoTop = false;
	public bool GotoTopSide = false;
	public bool GotoTrailerView = false;
	public bool GotoLeft = false;
	public bool GotoRight = false;
	public bool GotoBack = false;
	public bool GotoFront = false;
	public bool GotoPosFinish = false;
	public bool GotoStartBack = false;
	public bool GotoGarage = false;

	/// <summary>
	/// Targets are local Euler angles in degrees for Cam. They are compared through RoughlyEqual,
	/// which wraps angles, so a value like -50 matches the 310 that localEulerAngles reports.
	/// </summary>
	private Vector3 PosTop = new Vector3(54.5f, 0, 0);
	/// <summary>
	/// Same pitch as PosTop but rolled 180 on z. GotoTop chains into it when the car's GoReverse is
	/// set on arrival.
	/// </summary>
	private Vector3 PosTop2 = new Vector3(54.5f, 0, 180);
	private Vector3 PosLeft = new Vector3(30, 65, 320);
	private Vector3 PosRight = new Vector3(30, 290, 40);
	private Vector3 PosBack = new Vector3(0, 0, 0);
	private Vector3 PosFront = new Vector3(60, 180, 0);
	private Vector3 PosFinish = new Vector3(58, 92, -50);
	/// <summary>
	/// PosTrailerView is the target in GearMode 1 and the target for GotoGarage. PosTrailerView2 is
	/// used in GearMode 2.
	/// </summary>
	private Vector3 PosTrailerView = new Vector3(5, 45, 332);
	private Vector3 PosTrailerView2 = new Vector3(48, 243, 32);
	[HideInInspector] public Vector3 PosGarage = new Vector3(0, 0, 0);
	
	/// <summary>
	/// Lerp fraction applied per FixedUpdate tick, not per second. At 0.15, a 100° gap becomes 85°
	/// after one tick. The finish view uses CamSpeed/6 (0.025), and the garage and start-back views
	/// use CamSpeed/3 (0.05).
	/// </summary>
	[HideInInspector] public float CamSpeed = 0.15f;
	[HideInInspector] public Vector3 StartCamPosition = new Vector3(77,180,360);
	
	private GameObject TempCar;
	public GameObject PauseMenu;
	public GameObject GearBoxO;
	
	private bool CamTouch;
	private bool GearTouch;
	
	/// <summary>
	/// Read by other scripts: 1 while gas is held, -1 while brake is held, 0 otherwise. Gas wins
	/// when both are held, because IsGas is tested first.
	/// </summary>
	public int CarThrottle = 0;

	/// <summary>
	/// Last screen position of the finger that owns the steering wheel. If that finger is missing
	/// from Input.touches in a frame, the old value stays.
	/// </summary>
	public Vector3 Tend;	
	public GameObject NGUIwheel;			// steering wheel widget. Used for calculation of rotation speed
	public Camera UIcam; 		// Camera showing the NGUI widgets
	
	public GameObject GarageMiddleLayer;
	public GameObject GarageTopLayer;
	
	/// <summary>
	/// Has the opposite sign to wheelAngle. For example, wheelAngle -250 with a max of 500 gives
	/// 0.5.
	/// </summary>
	public float wheelAngleScaledToOne;		// Normalized angle -1 to 1
	//Private variables
	private GameObject GasButton;
	/// <summary>
	/// Rest height of the gas sprite, captured in Start. It is the upper clamp, and a held press
	/// shrinks the sprite to three quarters with integer division (100 gives 100 - 25 = 75).
	/// </summary>
	private int GasPaddleHeight;
	
	private GameObject BrakeButton;
	private int BrakePaddleHeight;
	
	private GameObject CamObject;
	private int CamHeight;
	private int CamWidth;
	
	private bool CamMovingCenter = false;
	private bool ShowEndScreenOnce = false;
	
	private Vector3 wheelCenter;		// Calculated center of the wheel
	private float wheelAngle;				// actual angle of the steering wheel
	/// <summary>
	/// wheelAngle builds up from per-frame deltas, so with 500 the wheel can turn more than a full
	/// revolution each way before clamping.
	/// </summary>
	public float wheelAngleMax = 500.0f;		// Limit of the rotation (In both ways)
	
	public float speedRotateBack = 1000.0f;	// Speed of the rotation back (deg/sec) if touch goes away
	
	/// <summary>
	/// Unsigned angle (0–180) between screen-up and the touch vector in the previous frame. The
	/// next frame's delta is measured against it.
	/// </summary>
	private float wheelOldAngle;				// Cache old angle to get the rotation delta
	private bool isReset;

	/// <summary>
	/// -1 means no finger is tracked; no touch fingerId matches it.
	/// </summary>
	private int SteeringWheelTouchID = -1;
	
	private bool NotOnWheel = false;
	
	private bool IsBraking = false;
	private bool IsGas = false;
	private bool IsSteering = false;
	private bool isSwiping = false;
	// Forklift
	private bool FL_Up = false;
	private bool FL_Down = false;
	/// <summary>
	/// When true, FixedUpdate skips lowering the forklift arms. Raising is unaffected.
	/// </summary>
	[HideInInspector] public bool ForkLiftPrevention = false;
	
	
	public AudioClip StarSound;
	public AudioClip POPSound;
	public AudioClip ClickSound;
	public AudioClip SwitchGear;
	public AudioClip SwitchGearCrack;
	public AudioClip CarCrash;
	public AudioClip BuySound;
	public AudioClip TransitionSound;
	public AudioClip FinishSound1;
	public AudioClip FinishSound2;
	public AudioClip FinishSound3;
	
	/// <summary>
	/// These public sources are replaced in Start by new components created through
	/// SetUpAudioSource.
	/// </summary>
	public AudioSource StarSoundSource;
	public AudioSource POPSoundSource;
	public AudioSource ClickSoundSource;
	public AudioSource CarCrashSource;
	public AudioSource BuySoundSource;
	public AudioSource FinishSoundSource1;
	public AudioSource FinishSoundSource2;
	public AudioSource FinishSoundSource3;
	private AudioSource SwitchGearSource;
	private AudioSource SwitchGearCrackSource;
	
	/// <summary>
	/// Each call adds one more AudioSource to the main camera's GameObject, so Start adds ten. The
	/// source is only configured here. Callers play it with PlayOneShot, passing the clip again.
	/// </summary>
	private AudioSource SetUpAudioSource(AudioClip clip, float vol = 0.5f)
	{
		// create the new audio source component on the game object and set up its properties
		AudioSource source = Camera.main.gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = vol;
		source.loop = false;
		
		source.minDistance = 5;
		source.dopplerLevel = 0f;
		return source;
	}

	private MainCarScript MCS;
	private TouchCameraOrbit TCO;
	private int anitim1;
	
	// Start is called once before the first execution of Update after the MonoBehaviour is created
	void Start()
	{		
		// The gear crack gets 0.1 volume; every other source gets 0.5.
		BuySoundSource = SetUpAudioSource(BuySound, 0.5f);
		ClickSoundSource = SetUpAudioSource(ClickSound, 0.5f);
		POPSoundSource = SetUpAudioSource(POPSound, 0.5f);
		StarSoundSource = SetUpAudioSource(StarSound, 0.5f);
		SwitchGearSource = SetUpAudioSource(SwitchGear, 0.5f);
		SwitchGearCrackSource = SetUpAudioSource(SwitchGearCrack, 0.1f);
		CarCrashSource = SetUpAudioSource(CarCrash, 0.5f);
		FinishSoundSource1 = SetUpAudioSource(FinishSound1, 0.5f);
		FinishSoundSource2 = SetUpAudioSource(FinishSound2, 0.5f);
		FinishSoundSource3 = SetUpAudioSource(FinishSound3, 0.5f);
		
		// Computed once, in screen pixels, from the widget's world center through the UI camera.
		// Steering math reuses this value and never recomputes it.
		wheelCenter 		= UIcam.WorldToScreenPoint(NGUIwheel.GetComponent<UIWidget>().worldCenter); 	
		
		// Requires a scene object named "Car" with the child path "Car Camera Rig1/Pivot/Pivot".
		// If any name is missing, Find returns null and the chained calls throw.
		MCS = GameObject.Find("Car").GetComponent<MainCarScript>(); 
		TCO = GameObject.Find("Car").transform.Find("Car Camera Rig1").transform.Find("Pivot").transform.Find("Pivot").GetComponent<TouchCameraOrbit>();
		Cam = GameObject.Find("Car").transform.Find("Car Camera Rig1").transform.Find("Pivot").transform.Find("Pivot").gameObject;
		
		// Sprite heights are read before any press changes them, so they serve as the rest heights
		// for clamping.
		GasButton = GameObject.Find("gasbg");
		GasPaddleHeight = GasButton.GetComponent<UISprite>().height;
		BrakeButton = GameObject.Find("brakebg");
		BrakePaddleHeight = BrakeButton.GetComponent<UISprite>().height;
		
		CamObject = GameObject.Find("CamTop").transform.Find("CamTopbg").gameObject;
		CamHeight = CamObject.GetComponent<UISprite>().height;
		CamWidth = CamObject.GetComponent<UISprite>().width;
		
		// May be null. FixedUpdate checks for null before using it.
		GAMESETTINGS = GameObject.Find("GAME_SETTINGS");
	}
	
	/// <summary>
	/// Mathf.DeltaAngle takes the shortest signed difference, so wrap-around works. With a=359.5
	/// and b=0.5 the difference is 1, which is equal. With a=359 and b=0.5 it is 1.5, which is not
	/// below the strict 1.5 default, so not equal.
	/// </summary>
	private bool RoughlyEqual(float a, float b, float num = 1.5f)
	{
		return (Mathf.Abs(Mathf.DeltaAngle(a, b)) < num);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (IsSteering)
		{
			// Only the finger stored by OnPressSteeringWheel moves the wheel. Other touches (gas,
			// brake) are ignored.
			foreach(Touch touch in Input.touches)
			{
				if (touch.fingerId == SteeringWheelTouchID)
				{
					Tend = touch.position;
				}
			}
			
			NotOnWheel = false;
			
				// doSteeringCalculations measures the rotation against last frame's wheelOldAngle,
				// then doSteeringWidgetRotation shows the result. wheelOldAngle is then set again
				// from Tend, which gives the same angle just cached.
				doSteeringCalculations();
				doSteeringWidgetRotation();
			
				isReset = false;
			
			wheelOldAngle = Vector2.Angle(Vector2.up, new Vector3(
				Tend.x - wheelCenter.x, 
				Tend.y - wheelCenter.y,
				0.0f));
		}
		// Steering Cicle. if touch end, rotate back to 0
		else
		{
			// Each frame without a steering touch, the wheel moves back toward 0.
			resetWheel();
		}	

		// Unlike OnClickPause, this path does not check "PopOpen", so Escape also closes a pause
		// that was opened elsewhere.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (saves.Pause) 
			{
				saves.Pause = false;
				PlayerPrefs.SetInt("PopOpen", 0);
				GetComponent<PauseMenuScript>().enabled = false;
				PauseMenu.SetActive(false);
			}
			else 
			{
				if (!MCS.OnFoot)
				{
					// The car's velocity is stored before pausing, and only when driving, since on
					// foot there is no car to read it from.
					TempCar = MCS.TempCar;
					saves.CarVel = TempCar.rigidbody.velocity;
				}
				
				saves.Pause = true;
				PlayerPrefs.SetInt("PopOpen", 1);
				GetComponent<PauseMenuScript>().enabled = true;
				PauseMenu.SetActive(true);
			}
			ClickSoundSource.PlayOneShot(ClickSound);
		}
	}

	void FixedUpdate()
	{
		// Uses the world pitch of the pivot each physics tick while the setting is on.
		if ((GAMESETTINGS != null) && GAMESETTINGS.GetComponent<GameSettings>().ChangeFieldOfViewSwitch)
		{
			ChangeCameraFieldOfView();
		}
		
		// At level end, the pivot eases toward PosFinish at CamSpeed/6. When all axes are within
		// the looser 3° tolerance, the end screen opens. ShowEndScreenOnce is never cleared in
		// this class, so the screen is shown at most once per instance.
		if (saves.level_comp || saves.level_failed)
		{
			TempCar = MCS.TempCar;
			
			// Each axis lerps only while it is outside 1.5°. Every assignment reads the current
			// angles, so the axes update independently.
			if (!RoughlyEqual(Cam.transform.localEulerAngles.x, PosFinish.x)) 
				Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosFinish.x, CamSpeed / 6 ), Cam.transform.localEulerAngles.y, Cam.transform.localEulerAngles.z);
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.y, PosFinish.y)) 
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosFinish.y, CamSpeed / 6 ), Cam.transform.localEulerAngles.z);
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.z, PosFinish.z)) 
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Cam.transform.localEulerAngles.y, Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosFinish.z, CamSpeed / 6 ));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosFinish.x, 3.0f)) && (RoughlyEqual(Cam.transform.localEulerAngles.y, PosFinish.y, 3.0f)) && (RoughlyEqual(Cam.transform.localEulerAngles.z, PosFinish.z, 3.0f)))
			{				
				if (!ShowEndScreenOnce)
				{
					ShowEndScreenOnce = true;
					transform.GetComponent<level_complete>().ShowGameOverScreen();
				}
			}
		}
		
		// Disables orbit and moves to PosTrailerView. On arrival only the flag is cleared; TCO
		// stays disabled here.
		if (GotoGarage)
		{
			TCO.enabled = false;
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.x, PosTrailerView.x)) 
				Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosTrailerView.x, CamSpeed / 3), Cam.transform.localEulerAngles.y, Cam.transform.localEulerAngles.z);
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.y, PosTrailerView.y)) 
			{
				// Yaw is stepped twice per tick, so the effective fraction is 1 - 0.95² = 0.0975
				// instead of 0.05.
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosTrailerView.y, CamSpeed / 3), Cam.transform.localEulerAngles.z);
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosTrailerView.y, CamSpeed / 3), Cam.transform.localEulerAngles.z);
			}
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.z, PosTrailerView.z)) 
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Cam.transform.localEulerAngles.y, Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosTrailerView.z, CamSpeed / 3));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosTrailerView.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosTrailerView.y)) ) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosTrailerView.z)))
					{
						GotoGarage = false;
					}
				}
			}
		}
		
		
		// On arrival, control passes to GotoBack, orbit is re-enabled and the car is started.
		// GotoBack's block runs later in this same tick and finishes at once, since lerping only
		// narrows the gap.
		if (GotoStartBack)
		{
			TCO.enabled = false;
			if (!RoughlyEqual(Cam.transform.localEulerAngles.x, PosBack.x)) 
				Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosBack.x, CamSpeed / 3), Cam.transform.localEulerAngles.y, Cam.transform.localEulerAngles.z);
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.y, PosBack.y)) 
			{
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosBack.y, CamSpeed / 3), Cam.transform.localEulerAngles.z);
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosBack.y, CamSpeed / 3), Cam.transform.localEulerAngles.z);
			}
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.z, PosBack.z)) 
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Cam.transform.localEulerAngles.y, Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosBack.z, CamSpeed / 3));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosBack.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosBack.y)) ) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosBack.z)))
					{
						GotoStartBack = false;
						GotoBack = true;
						TCO.enabled = true;
						MCS.StartCarFunction();
					}
				}
			}
		}
		
		
		// Orbit is not disabled while moving to the top view. On arrival, a reversing car chains
		// to the rolled PosTop2 view; otherwise orbit resumes.
		if (GotoTop)
		{
			TempCar = MCS.TempCar;

			if (!RoughlyEqual(Cam.transform.localEulerAngles.x, PosTop.x)) 
				Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosTop.x, CamSpeed), Cam.transform.localEulerAngles.y, Cam.transform.localEulerAngles.z);
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.y, PosTop.y)) 
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosTop.y, CamSpeed), Cam.transform.localEulerAngles.z);
			
			if (!RoughlyEqual(Cam.transform.localEulerAngles.z, PosTop.z)) 
				Cam.transform.localEulerAngles = new Vector3(Cam.transform.localEulerAngles.x, Cam.transform.localEulerAngles.y, Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosTop.z, CamSpeed));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosTop.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosTop.y)) ) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosTop.z)))
					{
						GotoTop = false;
						
						if (TempCar.GetComponent<CarController>().GoReverse)
							GotoTopSide = true;
						else
							TCO.enabled = true;
					}
				}
			}
		}
		
		// All three axes lerp together every tick, with no per-axis check, until all are within
		// tolerance.
		if (GotoTopSide)
		{
			Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosTop2.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosTop2.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosTop2.z, CamSpeed));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosTop2.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosTop2.y))) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosTop2.z)))
					{
						GotoTopSide = false;
						TCO.enabled = true;
					}
				}
			}
		}
		
		if (GotoTrailerView)
		{
			TCO.enabled = false;
			
			// TempCar is refetched only when null, so a cached car from an earlier call is reused.
			if (TempCar == null)
				TempCar = MCS.TempCar;
			
			// The target follows the gear. For any GearMode other than 1 or 2, neither branch runs
			// and the flag stays set.
			if(TempCar.GetComponent<CarController>().GearMode == 1)
			{
				Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosTrailerView.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosTrailerView.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosTrailerView.z, CamSpeed));
			
				if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosTrailerView.x))) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosTrailerView.y))) 
					{
						if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosTrailerView.z)))
						{
							GotoTrailerView = false;
							TCO.enabled = true;
						}
					}
				}
			}
			else if(TempCar.GetComponent<CarController>().GearMode == 2)
			{
				Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosTrailerView2.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosTrailerView2.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosTrailerView2.z, CamSpeed));
			
				if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosTrailerView2.x))) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosTrailerView2.y))) 
					{
						if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosTrailerView2.z)))
						{
							GotoTrailerView = false;
							TCO.enabled = true;
						}
					}
				}
			}
		}
		
		// Left and right views do not disable orbit while they move; they re-enable it on arrival.
		if (GotoLeft)
		{
			Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosLeft.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosLeft.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosLeft.z, CamSpeed));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosLeft.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosLeft.y))) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosLeft.z)))
					{
						GotoLeft = false;
						TCO.enabled = true;
					}
				}
			}
		}
		
		if (GotoRight)
		{
			Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosRight.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosRight.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosRight.z, CamSpeed));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosRight.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosRight.y))) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosRight.z)))
					{
						GotoRight = false;
						TCO.enabled = true;
					}
				}
			}
		}
		
		if (GotoBack)
		{
			TCO.enabled = false;
			// Two lerps per tick make the effective fraction 1 - 0.85² = 0.2775, so the back view
			// settles faster than single-step views.
			Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosBack.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosBack.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosBack.z, CamSpeed));
			Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosBack.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosBack.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosBack.z, CamSpeed));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosBack.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosBack.y))) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosBack.z)))
					{
						GotoBack = false;
						TCO.enabled = true;
					}
				}
			}
		}
		
		if (GotoFront)
		{
			// Stepped twice per tick like GotoBack, but orbit is not disabled during the move.
			Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosFront.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosFront.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosFront.z, CamSpeed));
			Cam.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(Cam.transform.localEulerAngles.x, PosFront.x, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.y, PosFront.y, CamSpeed), Mathf.LerpAngle(Cam.transform.localEulerAngles.z, PosFront.z, CamSpeed));
			
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosFront.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosFront.y))) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosFront.z)))
					{
						GotoFront = false;
						TCO.enabled = true;
					}
				}
			}
		}
		// The held paddle shrinks 6 px per tick down to three quarters of its rest height, and the
		// other grows back to rest. With neither held, both grow 6 px only when anitim1 passes 3,
		// that is once every fifth tick, so release is slower.
		if (IsGas)
		{
			GasButton.GetComponent<UISprite>().height -= 6;
			if (GasButton.GetComponent<UISprite>().height < (GasPaddleHeight - (GasPaddleHeight/4)))
				GasButton.GetComponent<UISprite>().height = (GasPaddleHeight - (GasPaddleHeight/4));
			BrakeButton.GetComponent<UISprite>().height += 6;
			if (BrakeButton.GetComponent<UISprite>().height > BrakePaddleHeight)
				BrakeButton.GetComponent<UISprite>().height = BrakePaddleHeight;
			
			// The brake branch and this branch leave anitim1 untouched, so its count resumes where
			// it stopped on release.
			CarThrottle = 1;
		}
		else if (IsBraking)
		{
			CarThrottle = -1;
			GasButton.GetComponent<UISprite>().height += 6;
			if (GasButton.GetComponent<UISprite>().height > GasPaddleHeight)
				GasButton.GetComponent<UISprite>().height = GasPaddleHeight;
			BrakeButton.GetComponent<UISprite>().height -= 6;
			if (BrakeButton.GetComponent<UISprite>().height < ( BrakePaddleHeight - (BrakePaddleHeight/4)))
				BrakeButton.GetComponent<UISprite>().height = (BrakePaddleHeight - (BrakePaddleHeight/4));
		}
		else 
		{
			CarThrottle = 0;
			if (anitim1 > 3)
			{
				anitim1 = 0;
				GasButton.GetComponent<UISprite>().height += 6;
				
				if (GasButton.GetComponent<UISprite>().height > GasPaddleHeight)
					GasButton.GetComponent<UISprite>().height = GasPaddleHeight;
				
				BrakeButton.GetComponent<UISprite>().height += 6;
				if (BrakeButton.GetComponent<UISprite>().height > BrakePaddleHeight)
					BrakeButton.GetComponent<UISprite>().height = BrakePaddleHeight;
			}
			else 
			{
				anitim1 += 1;
			}
		}

		// Arms are found by name every tick. FLarm3 rises first, at 1 unit per second in local
		// space (Time.deltaTime inside FixedUpdate is the fixed step). Once clamped at 0.8, FLarm2
		// rises up to 2.55.
		if (FL_Up)
		{
			GameObject FLarm3 = GameObject.Find("FLarm3");
			GameObject FLarm2 = GameObject.Find("FLarm2");
			
			FLarm3.transform.Translate(Vector3.up * Time.deltaTime);
			
			if (FLarm3.transform.localPosition.y >= 0.8f)
			{
				// Clamping rewrites the whole local position, so x and z are also forced to the
				// values given here.
				FLarm3.transform.localPosition = new Vector3(0, 0.8f, 0);
				FLarm2.transform.Translate(Vector3.up * Time.deltaTime);
				
				if (FLarm2.transform.localPosition.y > 2.55f)
				{
					FLarm2.transform.localPosition = new Vector3(0, 2.55f, 0.09987152f);
				}
			}
		}
		
		// Lowering reverses the order: FLarm2 descends to 0.9 first, then FLarm3 descends to -0.8.
		if (FL_Down && !ForkLiftPrevention)
		{
			GameObject FLarm3 = GameObject.Find("FLarm3");
			GameObject FLarm2 = GameObject.Find("FLarm2");
			
			if (!(FLarm2.transform.localPosition.y <= 0.9f))
			{
				FLarm2.transform.Translate(Vector3.down * Time.deltaTime);
			}
			
			if (FLarm2.transform.localPosition.y <= 0.9f)
			{
				FLarm2.transform.localPosition = new Vector3(0, 0.9f, 0.09987152f);
				FLarm3.transform.Translate(Vector3.down * Time.deltaTime);
				
				if (FLarm3.transform.localPosition.y < -0.8f)
				{
					FLarm3.transform.localPosition = new Vector3(0, -0.8f, 0);
				}
			}
		}
	}

	/// <summary>
	/// Forces forward gear and its sprite, then queues the back view. GotoTopSide, GotoGarage and
	/// GotoStartBack are left as they are.
	/// </summary>
	public void ResetToBack()
	{
		TempCar = MCS.TempCar;
		TempCar.GetComponent<CarController>().GearMode = 1;
		GearBoxO.GetComponent<UISprite>().spriteName = "gearboxGo";
		
		GotoTop = false;
		GotoLeft = false;
		GotoRight = false;
		GotoBack = true;
		GotoFront = false;
		GotoTrailerView = false;
	}
	
	/// <summary>
	/// The press and release pairs below only set held flags; FixedUpdate acts on them every tick.
	/// </summary>
	public void OnLiftUpPress()
	{
		FL_Up = true;
	}

	public void OnLiftUpRelease()
	{
		FL_Up = false;
	}
	
	public void OnLiftDownPress()
	{
		FL_Down = true;
	}

	public void OnLiftDownRelease()
	{
		FL_Down = false;
	}	

	public void OnGasPress()
	{
		IsGas = true;
	}
	
	public void OnGasRelease()
	{
		IsGas = false;		
	}
	
	public void OnBrakePress()
	{
		IsBraking = true;
	}
	
	public void OnBrakeRelease()
	{
		IsBraking = false;
	}
	
	/// <summary>
	/// Takes the fingerId of a touch in its Began phase. If several begin in the same frame, the
	/// last one in Input.touches wins. If none has begun (for example mouse input), the ID stays -1
	/// and Tend is not updated.
	/// </summary>
	public void OnPressSteeringWheel()
	{
		IsSteering = true;
		
		foreach(Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began) 
			{
				SteeringWheelTouchID = touch.fingerId;
			}
		}
		
	}
	
	public void OnReleaseSteeringWheel()
	{
		IsSteering = false;
		// Clearing the ID makes Update stop following any finger until the next press.
		SteeringWheelTouchID = -1;
	}
	
	/// <summary>
	/// Acts only when no popup is open. Forward to reverse is allowed when |speed| &lt; 0.9;
	/// reverse to forward needs the stricter |speed| &lt; 0.3. Otherwise the crack sound plays and
	/// the gear stays.
	/// </summary>
	public void OnClickGear()
	{
		if (PlayerPrefs.GetInt("PopOpen") == 0) 
		{
			TempCar = MCS.TempCar;
			if (TempCar.GetComponent<CarController>().GearMode == 1)
			{
				if ((TempCar.GetComponent<CarController>().CurrentSpeed < 0.9f) && (TempCar.GetComponent<CarController>().CurrentSpeed > -0.9f))
				{
					TempCar.GetComponent<CarController>().GearMode = 2;
					GearBoxO.GetComponent<UISprite>().spriteName = "gearboxBack";
		
					// The view is swapped only when the camera is not at the top view, the car is
					// not on a trailer, and ChangeViewWhenGearSwitch is set.
					if (
						!(RoughlyEqual(Cam.transform.localEulerAngles.x, PosTop.x) && 
						RoughlyEqual(Cam.transform.localEulerAngles.y, PosTop.y) && 
						RoughlyEqual(Cam.transform.localEulerAngles.z, PosTop.z))
					)
					{
						if ((!TempCar.GetComponent<ParkingSpot>().OnTrailer) && GAMESETTINGS.GetComponent<GameSettings>().ChangeViewWhenGearSwitch)
						{
							GotoTop = false;
							GotoLeft = false;
							GotoRight = false;
							GotoBack = false;
							GotoFront = true;
							GotoTrailerView = false;
						}
					}

					SwitchGearSource.PlayOneShot(SwitchGear);
				}
				else 
				{
					SwitchGearCrackSource.PlayOneShot(SwitchGearCrack);
				}
				 
			}
			else
			{
				// Any GearMode other than 1 takes this branch and goes back to forward gear.
				if ((TempCar.GetComponent<CarController>().CurrentSpeed < 0.3f) && (TempCar.GetComponent<CarController>().CurrentSpeed > -0.3f))
				{
					TempCar.GetComponent<CarController>().GearMode = 1;
					GearBoxO.GetComponent<UISprite>().spriteName = "gearboxGo";
					
					
					if (
						!(RoughlyEqual(Cam.transform.localEulerAngles.x, PosTop.x) && 
						RoughlyEqual(Cam.transform.localEulerAngles.y, PosTop.y) && 
						RoughlyEqual(Cam.transform.localEulerAngles.z, PosTop.z))
					)
					{
						
						if ((!TempCar.GetComponent<ParkingSpot>().OnTrailer) && GAMESETTINGS.GetComponent<GameSettings>().ChangeViewWhenGearSwitch)
						{	
							
							GotoTop = false;
							GotoLeft = false;
							GotoRight = false;
							GotoBack = true;
							GotoFront = false;
							GotoTrailerView = false;
						}
					}
					
					SwitchGearSource.PlayOneShot(SwitchGear);
				}
				else 
				{
					SwitchGearCrackSource.PlayOneShot(SwitchGearCrack);
				}
				 
			}
		}
	}	
	
	public void OnClickMoreGames()
	{
		ClickSoundSource.PlayOneShot(ClickSound);
		saves.more_games_fun();
	}
	
	/// <summary>
	/// Toggles between driving and walking based on MCS.OnFoot.
	/// </summary>
	public void EE_Vehicle()
	{
		if (!MCS.OnFoot)
		{
			MCS.ExitVehicle();
		}
		else if (MCS.OnFoot)
		{
			MCS.EnterVehicle(0);
		}
	}

	/// <summary>
	/// Like the gear button, this does nothing while "PopOpen" is 1.
	/// </summary>
	public void OnClickLightSwitch()
	{
		if (PlayerPrefs.GetInt("PopOpen") == 0) 
		{
			TempCar = MCS.TempCar;
			TempCar.GetComponent<CarUserControl>().LightSwitch();			
		}
	}
	
	/// <summary>
	/// Pauses and opens the shop without checking "PopOpen". PauseMenuScript and ShopScript are
	/// fetched from this same GameObject, so both must be on it.
	/// </summary>
	public void OnClickShop()
	{
		if (!MCS.OnFoot)
		{
			TempCar = MCS.TempCar;
			saves.CarVel = TempCar.rigidbody.velocity;
		}

		MCS.ShopMenuHouseAds.SetActive(true);
		
		saves.Pause = true;
		PlayerPrefs.SetInt("PopOpen", 1);
		GetComponent<PauseMenuScript>().ShopMenu.SetActive(true);	
		GetComponent<ShopScript>().enabled = true;		
		ClickSoundSource.PlayOneShot(ClickSound);
		
		if (GameObject.Find("HouseAds")!=null)
		{
			GameObject.Find("HouseAds").GetComponent<houseadnew>().StartAds();
		}
	}
	
	/// <summary>
	/// Same as opening from OnClickPause, but unconditional and silent. It is public, so other
	/// scripts can use it.
	/// </summary>
	public void ForcePause()
	{
		MCS.PauseMenuHouseAds.SetActive(true);
		
		if (!MCS.OnFoot)
		{
			TempCar = MCS.TempCar;
			saves.CarVel = TempCar.rigidbody.velocity;
		}
		
		saves.Pause = true;
		PlayerPrefs.SetInt("PopOpen", 1);
		GetComponent<PauseMenuScript>().enabled = true;
		PauseMenu.SetActive(true);
		
		if (GameObject.Find("HouseAds")!=null)
		{
			GameObject.Find("HouseAds").GetComponent<houseadnew>().StartAds();
		}
	}
	
	/// <summary>
	/// The whole handler needs "PopOpen" to be 0. Opening sets it to 1, so the close branch runs
	/// only when saves.Pause is true while "PopOpen" is 0. Update's Escape path closes without that
	/// check.
	/// </summary>
	public void OnClickPause()
	{
		if (PlayerPrefs.GetInt("PopOpen") == 0) 
		{
			if (saves.Pause) 
			{
				MCS.PauseMenuHouseAds.SetActive(false);
				saves.Pause = false;
				PlayerPrefs.SetInt("PopOpen", 0);
				GetComponent<PauseMenuScript>().enabled = false;
				PauseMenu.SetActive(false);
			}
			else 
			{
				MCS.PauseMenuHouseAds.SetActive(true);
				
				if (!MCS.OnFoot)
				{
					TempCar = MCS.TempCar;
					saves.CarVel = TempCar.rigidbody.velocity;
				}
				
				saves.Pause = true;
				PlayerPrefs.SetInt("PopOpen", 1);
				GetComponent<PauseMenuScript>().enabled = true;
				PauseMenu.SetActive(true);
				
				if (GameObject.Find("HouseAds")!=null)
				{
					GameObject.Find("HouseAds").GetComponent<houseadnew>().StartAds();
				}
			}
			ClickSoundSource.PlayOneShot(ClickSound);
		}
	}		
	
	/// <summary>
	/// When the pivot already matches PosTop on all three axes within 1.5°, it heads back with
	/// orbit disabled. Any axis off sends it to the top view instead.
	/// </summary>
	public void OnClickCarCam()
	{
		if (PlayerPrefs.GetInt("PopOpen") == 0) 
		{
			if ((RoughlyEqual(Cam.transform.localEulerAngles.x, PosTop.x))) 
			{
				if ((RoughlyEqual(Cam.transform.localEulerAngles.y, PosTop.y))) 
				{
					if ((RoughlyEqual(Cam.transform.localEulerAngles.z, PosTop.z)))
					{
						GotoTop = false;
						GotoLeft = false;
						GotoRight = false;
						GotoBack = true;
						GotoFront = false;
						CamMovingCenter = true;
						TCO.enabled = false;
					}
					else 
					{
						GotoTop = true;
						GotoLeft = false;
						GotoRight = false;
						GotoBack = false;
						GotoFront = false;
						CamMovingCenter = true;
					}
				}
				else 
				{
					GotoTop = true;
					GotoLeft = false;
					GotoRight = false;
					GotoBack = false;
					GotoFront = false;
					CamMovingCenter = true;
				}
			}
			else 
			{
				GotoTop = true;
				GotoLeft = false;
				GotoRight = false;
				GotoBack = false;
				GotoFront = false;
				CamMovingCenter = true;
			}
			ClickSoundSource.PlayOneShot(ClickSound);
		}
	}
	
	/// <summary>
	/// Vector2.Angle is unsigned, so the side of the wheel decides the sign. With the center at
	/// (100,100), a move from (100,150) at 0° to (150,100) at 90° lies to the right, so wheelAngle
	/// drops by 90, a clockwise z rotation.
	/// </summary>
	private void doSteeringCalculations()
	{
		float currentAngle = Vector2.Angle(Vector2.up, new Vector3(
			Tend.x - wheelCenter.x, 
			Tend.y - wheelCenter.y,
			0.0f));
		
		// Touches within 10 px of the center do not turn the wheel, but the cache below still
		// updates, so leaving the dead zone does not jump.
		if (Vector2.Distance(new Vector2(Tend.x, Tend.y), new Vector2(wheelCenter.x,  wheelCenter.y))>10 )
		{
			if (Tend.x > wheelCenter.x)
			{
				wheelAngle -= (currentAngle - wheelOldAngle);
			}
			else
			{
				wheelAngle += (currentAngle - wheelOldAngle);
			}
				
		}
		
		// Clamps to ±wheelAngleMax after the delta is applied.
		if (wheelAngle > wheelAngleMax)
		{
			wheelAngle = wheelAngleMax;
		}
		else if (wheelAngle < -wheelAngleMax)
		{
			wheelAngle = -wheelAngleMax;
		}	
		
		// Set cache
		wheelOldAngle = currentAngle;
	}
	
	private void doSteeringWidgetRotation()
	{
		// Only the z rotation is set, so the widget spins flat on screen.
		NGUIwheel.transform.rotation = Quaternion.Euler(0.0f, 0.0f, wheelAngle);
		
		if (wheelAngle != 0)
		{
			// Dividing by the max gives the -1 to 1 range. The sign flip makes a clockwise
			// (negative) angle positive.
			wheelAngleScaledToOne = -wheelAngle / wheelAngleMax;
		}
		else
		{
			wheelAngleScaledToOne = 0;
		}
	}
	
	// Reset the wheel if there is no touch (smoothly)
	private void resetWheel()
	{
		// The widget is refreshed before the step, so it shows the previous frame's angle while
		// returning.
		if (!Mathf.Approximately(0.0f, wheelAngle))
		{
			doSteeringWidgetRotation();
			
			// Rotation Delta		
			float delta = speedRotateBack * Time.deltaTime;
			
			// if delta is bigger than the remaining -> set wheel to zero
			if (Mathf.Abs(delta) > Mathf.Abs(wheelAngle))
			{
				wheelAngle = 0.0f;
				return;
			}
				
			// Rotate back based on delta
			if (wheelAngle > 0.0f)
			{
				wheelAngle -= delta;
			}
			else
			{
				wheelAngle += delta;
			}
		}
		else
		{
			// Once at zero, this branch runs each frame: it zeroes the normalized output, redraws
			// the widget and sets isReset.
			wheelAngle = 0.0f;
			wheelAngleScaledToOne = 0;
			doSteeringWidgetRotation();
			isReset = true;
		}
	}
	
	/// <summary>
	/// Zeroes the steering values without redrawing the widget, so its rotation updates on the next
	/// resetWheel or steering frame.
	/// </summary>
	public void reset()
	{
		wheelAngleScaledToOne = 0;
		wheelAngle = 0.0f;
		wheelOldAngle = 0.0f;
		isReset = false;
	}
	
	/// <summary>
	/// Picks between two fields of view by the pivot's world pitch: above 60° gives 120, otherwise
	/// 60.
	/// </summary>
	public void ChangeCameraFieldOfView()
	{
		if (Cam.transform.eulerAngles.x > 60)
		{
			Camera.main.fieldOfView = 120;
		}
		else 
		{
			Camera.main.fieldOfView = 60;
		}
	}
}
