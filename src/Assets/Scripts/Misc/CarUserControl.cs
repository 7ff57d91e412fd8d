/*
 * Drives one vehicle from on-screen HUD input and manages its paint, glass, decal, wheel and neon
 * customization. Start reads CarType and CarID from the GameObject name and loads the car's decal
 * textures. For non-garage cars it then writes defaults to PlayerPrefs on a first run, loads the
 * saved selections and purchase flags, collects the wheel variants and applies the materials.
 * FixedUpdate reads throttle and steering from HUD_CameraScript, freezes the rigidbody while a
 * popup flag or pause is set, switches the brake flares and forces a pause every 300 seconds.
 * SaveCar and LoadCar share PlayerPrefs keys prefixed by "Car_" and CarID, UnlockItem writes
 * through both, and the customization code needs FindWheels and DeactivateWheels to have filled
 * the wheel lists first.
 */
using UnityEngine;
using System.Collections;
using WelnoliaLoadingScreen;
using System.Collections.Generic;

/// <summary>
/// Awake caches the CarController that this attribute guarantees; FixedUpdate calls its Move and
/// ProcessWheels and reads its GoReverse.
/// </summary>
[RequireComponent(typeof(CarController))]
public class CarUserControl : MonoBehaviour
{
    /// <summary>
    /// Steering input copied each active step from the HUD's wheelAngleScaledToOne, negated for
    /// forklifts (CarType 3), and passed as the first argument of car.Move.
    /// </summary>
    [HideInInspector]
	public float h;
	/// <summary>
	/// Throttle copied from the HUD's CarThrottle; a negative value sets Braking while the car is
	/// not reversing.
	/// </summary>
	[HideInInspector]
	public float v;
	/// <summary>
	/// True when throttle is below zero and the car is not reversing; while reversing it keeps its
	/// last value, and the flares are shown anyway.
	/// </summary>
	[HideInInspector]
	public bool Braking;
	private CarController car;
	
	/// <summary>
	/// Set by CheckCarType from the name prefix: 1 for "Car", 2 for "Truck", 3 for "ForkL". Only
	/// type 1 gets wheels, paint, glass, decals and neon applied, type 3 has its steering inverted,
	/// and type 2 skips the body cubemap regeneration.
	/// </summary>
	public int CarType = 1;
	public bool CanEnter = true; // Disable to disallow the player entering the car
	public bool CarLocked = false;
	public int CarPrice = 0;
	/// <summary>
	/// FixedUpdate handles input, flares and rigidbody freezing only while this is true and the
	/// scene is not CustomizeMenu.
	/// </summary>
	public bool CarActive = false;
	/// <summary>
	/// When true, DeactivateWheels and SetCarCustomization return at once, so the wheel lists are
	/// not filled and no materials are changed.
	/// </summary>
	public bool ManualCustomized = false;
	
	//These are the lists of wheels that will randomize and save/load. it detects how man child each empty has and generates the list acordingly
	private GameObject[] WheelList1 = new GameObject[14];
	/// <summary>
	/// Each list has 14 slots, matching Bought_Wheels_1 to 14. DeactivateWheels stores child
	/// "Wheel_C" of its holder at index C-1 for C from 1 to childCount-1, so a holder with 15
	/// children fills slots 0 to 13.
	/// </summary>
	private GameObject[] WheelList2 = new GameObject[14];
	private GameObject[] WheelList3 = new GameObject[14];
	private GameObject[] WheelList4 = new GameObject[14];
	
    /// <summary>
    /// Set by FindWheels for type 1 cars only. DeactivateWheels reads the four holders through
    /// reflection by the name "Wheel_" plus a number, so they must stay public fields with exactly
    /// these names.
    /// </summary>
    [HideInInspector]
	public GameObject Wheel_1;
    [HideInInspector]
	public GameObject Wheel_2;
    [HideInInspector]
	public GameObject Wheel_3;
    [HideInInspector]
	public GameObject Wheel_4;
	[HideInInspector]
	private GameObject Icon_Unlock;
	/// <summary>
	/// The "UI Root" object; FixedUpdate reads its HUD_CameraScript on every active step, so the
	/// scene must contain it.
	/// </summary>
	private GameObject HUD;
	private GameObject SteerW;
	
	/// <summary>
	/// Filled by FindDecals with 13 slots. SetCarCustomization and the randomize coroutine read
	/// slot SelectedDecals-1.
	/// </summary>
	public Texture2D[] TempCarDecals; //Reference for the decals based on array position
	/// <summary>
	/// The "TXT" children of the plate objects; SetCarCustomization writes saves.LicensePlate into
	/// the TextMesh on each.
	/// </summary>
	GameObject LicensePlateFront;
	GameObject LicensePlateBack;

	/// <summary>
	/// Index into Body's materials array that receives the Body_N paint material and the decal
	/// texture; the default 1 is the second material slot.
	/// </summary>
	public int BodyShaderNum = 1;
	/// <summary>
	/// Index into Body's materials array that receives the Glass_N material.
	/// </summary>
	public int GlassShaderNum = 1;
	/// <summary>
	/// Flipped by LightSwitch and copied onto TempLight's active state.
	/// </summary>
	public bool LightsOn = true;
	/// <summary>
	/// Builds the "Car_" prefix of every PlayerPrefs key and the Decals/Car_ resource folder name,
	/// so two cars with the same ID share saves.
	/// </summary>
	public int CarID; // This is the ID number that represents a single car
    /// <summary>
    /// FixedUpdate reads its Pause, level_comp and level_failed flags, and SetCarCustomization
    /// reads LicensePlate from it.
    /// </summary>
    public Save_score saves; //Keeps track of temporary money scores in the scene (For the level to store money then store on the player if completed);
    public RotatableGuiItem Steer;
	public Material BrakeShader;
	
	//Original Customization
	[HideInInspector]
	public int OriginalSelectedPaint = 1;
	[HideInInspector]
	public int OriginalSelectedDecals = 1;
	[HideInInspector]
	public int OriginalSelectedWheels = 1;
	[HideInInspector]
	public int OriginalSelectedWheelsColor = 1;
	[HideInInspector]
	public int OriginalSelectedGlass = 1;
	[HideInInspector]
	public int OriginalSelectedNeon = 1;
	
	//Current Customization
	public int SelectedPaint = 1;
	public int SelectedDecals = 1;
	public int SelectedWheels = 1;
	public int SelectedWheelsColor = 1;
	public int SelectedGlass = 1;
	public int SelectedNeon = 1;
	
	//Bought Paint (Standard)
	[HideInInspector]
	public bool Bought_Paint_1 = true;
	[HideInInspector]
	public bool Bought_Paint_2 = false;
	[HideInInspector]
	public bool Bought_Paint_3 = false;
	[HideInInspector]
	public bool Bought_Paint_4 = false;
	[HideInInspector]
	public bool Bought_Paint_5 = false;
	[HideInInspector]
	public bool Bought_Paint_6 = false;
	[HideInInspector]
	public bool Bought_Paint_7 = false;
	[HideInInspector]
	public bool Bought_Paint_8 = false;
	[HideInInspector]
	public bool Bought_Paint_9 = false;
	[HideInInspector]
	public bool Bought_Paint_10 = false;
	
	//Bought Decals
	[HideInInspector]
	public bool Bought_Decals_1 = true;
	[HideInInspector]
	public bool Bought_Decals_2 = false;
	[HideInInspector]
	public bool Bought_Decals_3 = false;
	[HideInInspector]
	public bool Bought_Decals_4 = false;
	[HideInInspector]
	public bool Bought_Decals_5 = false;
	[HideInInspector]
	public bool Bought_Decals_6 = false;
	[HideInInspector]
	public bool Bought_Decals_7 = false;
	[HideInInspector]
	public bool Bought_Decals_8 = false;
	[HideInInspector]
	public bool Bought_Decals_9 = false;
	[HideInInspector]
	public bool Bought_Decals_10 = false;
	[HideInInspector]
	public bool Bought_Decals_11 = false;
	[HideInInspector]
	public bool Bought_Decals_12 = false;
	[HideInInspector]
	public bool Bought_Decals_13 = false;
	
	//Bought Wheels
	[HideInInspector]
	public bool Bought_Wheels_1 = true;
	[HideInInspector]
	public bool Bought_Wheels_2 = false;
	[HideInInspector]
	public bool Bought_Wheels_3 = false;
	[HideInInspector]
	public bool Bought_Wheels_4 = false;
	[HideInInspector]
	public bool Bought_Wheels_5 = false;
	[HideInInspector]
	public bool Bought_Wheels_6 = false;
	[HideInInspector]
	public bool Bought_Wheels_7 = false;
	[HideInInspector]
	public bool Bought_Wheels_8 = false;
	[HideInInspector]
	public bool Bought_Wheels_9 = false;
	[HideInInspector]
	public bool Bought_Wheels_10 = false;
	[HideInInspector]
	public bool Bought_Wheels_11 = false;
	[HideInInspector]
	public bool Bought_Wheels_12 = false;
	[HideInInspector]
	public bool Bought_Wheels_13 = false;
	[HideInInspector]
	public bool Bought_Wheels_14 = false;
	
	//Bought WheelsColor
	[HideInInspector]
	public bool Bought_WheelsColor_1 = true;
	[HideInInspector]
	public bool Bought_WheelsColor_2 = false;
	[HideInInspector]
	public bool Bought_WheelsColor_3 = false;
	[HideInInspector]
	public bool Bought_WheelsColor_4 = false;
	[HideInInspector]
	public bool Bought_WheelsColor_5 = false;
	[HideInInspector]
	public bool Bought_WheelsColor_6 = false;
	[HideInInspector]
	public bool Bought_WheelsColor_7 = false;
	[HideInInspector]
	public bool Bought_WheelsColor_8 = false;
	[HideInInspector]
	public bool Bought_WheelsColor_9 = false;
	[HideInInspector]
	public bool Bought_WheelsColor_10 = false;
	
	//Bought Glass
	[HideInInspector]
	public bool Bought_Glass_1 = true;
	[HideInInspector]
	public bool Bought_Glass_2 = false;
	[HideInInspector]
	public bool Bought_Glass_3 = false;
	[HideInInspector]
	public bool Bought_Glass_4 = false;
	[HideInInspector]
	public bool Bought_Glass_5 = false;
	[HideInInspector]
	public bool Bought_Glass_6 = false;
	[HideInInspector]
	public bool Bought_Glass_7 = false;
	[HideInInspector]
	public bool Bought_Glass_8 = false;
	[HideInInspector]
	public bool Bought_Glass_9 = false;
	[HideInInspector]
	public bool Bought_Glass_10 = false;
	
	//Bought Neon
	[HideInInspector]
	public bool Bought_Neon_1 = true;
	[HideInInspector]
	public bool Bought_Neon_2 = false;
	[HideInInspector]
	public bool Bought_Neon_3 = false;
	[HideInInspector]
	public bool Bought_Neon_4 = false;
	[HideInInspector]
	public bool Bought_Neon_5 = false;
	[HideInInspector]
	public bool Bought_Neon_6 = false;
	[HideInInspector]
	public bool Bought_Neon_7 = false;
	[HideInInspector]
	public bool Bought_Neon_8 = false;
	[HideInInspector]
	public bool Bought_Neon_9 = false;
	[HideInInspector]
	public bool Bought_Neon_10 = false;
	
	/// <summary>
	/// Its MeshRenderer receives the paint and glass materials, and its RenderCubemapReflection is
	/// reset or regenerated in high-quality mode.
	/// </summary>
	public GameObject Body;
	
	/// <summary>
	/// Both flares are hidden in Start, then shown while braking or reversing.
	/// </summary>
	public GameObject LenseFlare_1;
	public GameObject LenseFlare_2;
	
	/// <summary>
	/// Default decal texture placed on the body before a chosen decal overrides it; selection 1
	/// keeps it.
	/// </summary>
	public Texture2D APzero;
	public GameObject TempLight;

	[HideInInspector]
	public bool NoStartFunction = false;
	
	/// <summary>
	/// PopOpen is read again on the 21st unpaused step: the counter climbs to 21, passes the &gt;20
	/// test and resets. popOpen starts at -1, so input is not frozen before the first read.
	/// </summary>
	int frameskip = 0;
	int popOpen = -1;

	
	public bool FirstSave = false;
	
	bool ForkLift_Up = false;
	bool ForkLift_Down = false;

	[HideInInspector]
	public bool IsGarageCar = false;
	
	[HideInInspector]
	public bool IsFreeRideCar = false;
	
	/// <summary>
	/// Caches the controller before Start and FixedUpdate use it.
	/// </summary>
	void Awake()
	{
		// get the car controller
		car = GetComponent<CarController>();
	}

	// Use this for initialization
	void Start ()
	{	
		// Runs first because FindWheels, SetCarCustomization and FixedUpdate all branch on
		// CarType.
		CheckCarType();
		
		if (Application.loadedLevelName == "CustomizeMenu"){
			Icon_Unlock = GameObject.Find("UnlockBG");
		}
		
		// Hidden here so the flares appear only when FixedUpdate turns them on.
		LenseFlare_1.SetActive(false);
		LenseFlare_2.SetActive(false);
		
		
		HUD = GameObject.Find("UI Root");
		SteerW = GameObject.Find("SteeringWheel");
		
		// Trucks and forklifts stop here with CarType already set, so they get no CarID, decals or
		// saved customization.
		if (gameObject.name.Substring(0, 5) == "Truck" || gameObject.name.Substring(0, 5) == "ForkL"){
			return;
		}

		// CarID comes from the characters at index 4. Two digits are tried first, so "Car_12"
		// gives 12. A five-character name such as "Car_7" skips that test and parses the single
		// digit "7". "Car_7x" fails the two-character parse and falls back to "7".
		if (gameObject.name.Length > 5 && int.TryParse(gameObject.name.Substring(4,2), out CarID)){
		}else if (int.TryParse(gameObject.name.Substring(4,1), out CarID)){
		}else if(gameObject.name.Substring(0, 5) != "Truck"){
			CarID = int.Parse(gameObject.name.Substring(4,1));
		}
			
		if (NoStartFunction) return;

		// Decals must be loaded before SetCarCustomization reads TempCarDecals.
		FindDecals(CarID);
		
		if (!IsGarageCar){
			// Check if it's your first time starting the game
			FirstSave = PlayerPrefs.GetInt("Car_" + CarID + "_FirstSave") == 1 ? true : false;
			
			// A stored FirstSave of 1 makes this start write the current inspector values through
			// SaveCar and clear the flag. This runs before LoadCar, so the load reads those
			// defaults back instead of zeros. The flag key has an underscore before "FirstSave",
			// unlike the other keys.
			if (FirstSave){
				FirstSave = false;
				print("First Save Car: " + CarID);
				PlayerPrefs.SetInt("Car_" + CarID + "_FirstSave", 0);
				SaveCar();
			}
			
			LoadCar();
			
		    // FindWheels must run before DeactivateWheels, which reads the Wheel_N holders;
		    // SetCarCustomization repeats both calls itself.
		    FindWheels(); //Find wheels
		    DeactivateWheels(); // Disable preset wheel objects
		    SetCarCustomization(); // Set all that the car has onto the Player, Level selection changes don't affect this
		}
	}

	

	/// <summary>
	/// Matches on name prefixes only; a name matching none of them keeps the current CarType, 1 by
	/// default.
	/// </summary>
	void CheckCarType()
    {
		if (gameObject.name.Substring(0, 3) == "Car"){
			CarType = 1;
		}else if (gameObject.name.Substring(0, 5) == "Truck"){
			CarType = 2;
		}else if (gameObject.name.Substring(0, 5) == "ForkL"){
			CarType = 3;
		}
	}
	
	/// <summary>
	/// Runs each physics step. Unpaused time drives the forced-pause timer and the PopOpen poll.
	/// Outside CustomizeMenu an active car is frozen while PopOpen is 1 or the game is paused;
	/// otherwise it unfreezes, updates the flares and, while the level is neither completed nor
	/// failed, passes HUD input to car.Move.
	/// </summary>
	void FixedUpdate()
	{
        if (!saves.Pause)
        {
            // Adds time only while unpaused. After 300 seconds the timer resets to 0 and the HUD
            // is forced to pause. The loading screen singleton's LoadFake is then called unless
            // the DisableAds pref is 1.
            adsTimer += Time.deltaTime;
           
            if (adsTimer > 300)
            {
                adsTimer = 0;
                 GameObject.Find("UI Root").GetComponent<HUD_CameraScript>().ForcePause();
                 if (PlayerPrefs.GetInt("DisableAds") != 1)
                 {
                     WelnoliaLoadingScreen.LoadingScreen.Instance.LoadFake(null);
                 }
            }

			frameskip ++;
			if (frameskip > 20){
				frameskip = 0;
				popOpen = PlayerPrefs.GetInt("PopOpen");		
			}
        }
		
        if (Application.loadedLevelName != "CustomizeMenu"){
			if (CarActive){
				// A popup flag of 1 stops the wheels with ProcessWheels(0) and locks the rigidbody
				// completely, even if the game is not paused.
				if (popOpen == 1)
				{
					car.ProcessWheels(0.0f);
					this.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
				}
				else if (!saves.Pause)
				{
					// Constraints are cleared on every unpaused step so that a car frozen by a
					// popup or pause can drive again.
					if (GetComponent<Rigidbody>() != null){
						GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
					}
					
					// Reversing always shows both flares; otherwise they follow Braking from the
					// previous step, because Braking is updated further down.
					if (!car.GoReverse){
						if (Braking){
							LenseFlare_1.SetActive(true);
							LenseFlare_2.SetActive(true);
						}else{
							LenseFlare_1.SetActive(false);
							LenseFlare_2.SetActive(false);
						}
					}else{
						LenseFlare_1.SetActive(true);
						LenseFlare_2.SetActive(true);
					}

					// Once the level is completed or failed, h and v keep their last values and
					// Move is no longer called.
					if (!saves.level_comp && !saves.level_failed)
					{
						v = HUD.GetComponent<HUD_CameraScript>().CarThrottle;
						h = HUD.GetComponent<HUD_CameraScript>().wheelAngleScaledToOne;
						
						// Forklifts get mirrored steering, so an input of 0.5 becomes -0.5.
						if (CarType == 3){
							h *= -1;
						}
						
						if (!car.GoReverse){
							if (v < 0){
								Braking = true;
							}else{
								Braking = false;
							}
						}
						
						// pass the input to the car!
						car.Move(h, v);
					}
				}else{
					// Paused: wheels are stopped and the body is locked until the next unpaused
					// step clears the constraints.
					if (GetComponent<Rigidbody>() != null){
						car.ProcessWheels(0.0f);
						this.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
					}
				}
            }
        }
	}
	
	/// <summary>
	/// Restores the six Original selections and reapplies materials and wheels; nothing is written
	/// to PlayerPrefs.
	/// </summary>
	public void BackToOriginal(){
		SelectedPaint = OriginalSelectedPaint;
		SelectedDecals = OriginalSelectedDecals;
		SelectedWheels = OriginalSelectedWheels;
		SelectedWheelsColor = OriginalSelectedWheelsColor;
		SelectedGlass = OriginalSelectedGlass;
		SelectedNeon = OriginalSelectedNeon;
			
		SetCarCustomization();
	}
	
	/// <summary>
	/// Loads every Texture2D under Resources/Decals/Car_&lt;id&gt;. Slot 0 gets the first loaded
	/// texture, then each texture is stored at the slot given by the last two characters of its
	/// name, so "Decal_05" lands in slot 5. The folder must hold at least one texture, and every
	/// name must end in two digits from 00 to 12.
	/// </summary>
	public void FindDecals(int TCarID){
		print("DECAL ID FOR SEARCHING: " + TCarID);
		TPCD = Resources.LoadAll<Texture2D>("Decals/Car_" + TCarID);
		
		TempCarDecals = new Texture2D[13];
		TempCarDecals[0] = TPCD[0];
		
		for (int I = 0; I < TPCD.Length; I++) {
			TempCarDecals[int.Parse(TPCD[I].name.Substring(TPCD[I].name.Length - 2))] = TPCD[I];
		}
	}
	
	/// <summary>
	/// Raw load result from FindDecals; the randomize coroutine uses its length as the decal range
	/// and sets it to null when done.
	/// </summary>
	private Texture2D[] TPCD;
	
	
	/// <summary>
	/// Only type 1 cars have the four wheel holders looked up; other types keep the current field
	/// values.
	/// </summary>
	public void FindWheels(){	
		if(CarType == 1){
			Wheel_1 = transform.FindChild("Wheel_1").gameObject;
			Wheel_2 = transform.FindChild("Wheel_2").gameObject;
			Wheel_3 = transform.FindChild("Wheel_3").gameObject;
			Wheel_4 = transform.FindChild("Wheel_4").gameObject;
		}
	}
	
	/// <summary>
	/// For type 1 cars, fills WheelList1 to 4 with each holder's numbered variants and hides every
	/// variant, so the customization code can then show exactly one per corner.
	/// </summary>
	public void DeactivateWheels(){
        if (!ManualCustomized)
        {
            if (CarType == 1)
            {
                for (int I = 1; I <= 4; I++)
                {
                    // Reflection picks Wheel_1 to Wheel_4 by name, and the cast assumes a non-null
                    // GameObject in each.
                    GameObject TempGO = (GameObject)this.GetType().GetField("Wheel_" + I).GetValue(this);
                    for (int C = 1; C <= TempGO.transform.childCount - 1; C++)
                    {
                        if (I == 1)
                        {
                            WheelList1[C - 1] = TempGO.transform.FindChild("Wheel_" + C).gameObject;
                        }
                        if (I == 2)
                        {
                            WheelList2[C - 1] = TempGO.transform.FindChild("Wheel_" + C).gameObject;
                        }
                        if (I == 3)
                        {
                            WheelList3[C - 1] = TempGO.transform.FindChild("Wheel_" + C).gameObject;
                        }
                        if (I == 4)
                        {
                            WheelList4[C - 1] = TempGO.transform.FindChild("Wheel_" + C).gameObject;
                        }
                        // Every variant is hidden; the caller later shows the one at
                        // SelectedWheels-1.
                        TempGO.transform.FindChild("Wheel_" + C).gameObject.SetActive(false);
                    }
                }
            }
        }
	}
	
	// Set the car to how the car customization looks
	public void SetCarCustomization()
	{
        // Rebuilds the look from the current Selected values: plates, paint, glass, decal, cubemap
        // quality, neon and wheels. Body and wheel materials are changed only for type 1, and the
        // body cubemap regeneration at the end covers types 1 and 3.
        if (!ManualCustomized)
        {
            FindWheels();
            DeactivateWheels();

            // Each plate object must have a "TXT" child with a TextMesh.
            LicensePlateFront = transform.FindChild("LicensePlateFront").transform.FindChild("TXT").gameObject;
            LicensePlateBack = transform.FindChild("LicensePlateBack").transform.FindChild("TXT").gameObject;

            LicensePlateFront.GetComponent<TextMesh>().text = saves.LicensePlate;
            LicensePlateBack.GetComponent<TextMesh>().text = saves.LicensePlate;

            GameObject OBJ;//needed to check for game objects with the float name

            // Renderer.materials returns a copy of the array, so it is edited here and assigned
            // back to the renderer afterwards.
            Material[] mats = Body.GetComponent<MeshRenderer>().materials;

            if (CarType == 1)
            {
                mats[BodyShaderNum] = Resources.Load("Materials/Body_" + SelectedPaint) as Material;
                mats[GlassShaderNum] = Resources.Load("Materials/Glass_" + SelectedGlass) as Material;

                // The decal map is reset to APzero, then replaced only when SelectedDecals is 2 or
                // more. For example, 1 keeps APzero and 4 uses TempCarDecals[3].
                mats[BodyShaderNum].SetTexture("_DecalMap", null);
                mats[BodyShaderNum].SetTexture("_DecalMap", APzero);

                if (SelectedDecals - 1 > 0)
                {
                    mats[BodyShaderNum].SetTexture("_DecalMap", TempCarDecals[SelectedDecals - 1]);
                }

                // The HighQualityCars pref at 0 removes the reflection cubemaps; any other value
                // marks the body cubemap as not yet created.
                if (PlayerPrefs.GetInt("HighQualityCars") == 0)
                {
                    mats[BodyShaderNum].SetTexture("_Cube", null);
                    mats[GlassShaderNum].SetTexture("_Cube", null);
                }
				else
				{
					Body.GetComponent<RenderCubemapReflection>().CubeMapCreated = false;
				}

                Body.GetComponent<MeshRenderer>().materials = mats;

                for (int I = 1; I <= 4; I++)
                {
                    // Neon selection 1 hides all four neon renderers; 2 or higher shows them with
                    // Materials/Neon_N.
                    if (SelectedNeon > 1)
                    {
                        transform.FindChild("NeonLight_" + I).gameObject.GetComponent<MeshRenderer>().enabled = true;
                        transform.FindChild("NeonLight_" + I).gameObject.GetComponent<MeshRenderer>().material = Resources.Load("Materials/Neon_" + SelectedNeon) as Material;
                    }
                    else
                    {
                        transform.FindChild("NeonLight_" + I).gameObject.GetComponent<MeshRenderer>().enabled = false;
                    }
                }

                // Shows the variant at SelectedWheels-1 on each corner and gives it
                // Materials/Wheel_N for the chosen color. For example, SelectedWheels 3 activates
                // slot 2 of each list.
                for (int J = 1; J <= 4; J++)
                {
                    OBJ = null;

                    if (J == 1)
                    {
                        OBJ = WheelList1[SelectedWheels - 1];
                    }
                    if (J == 2)
                    {
                        OBJ = WheelList2[SelectedWheels - 1];
                    }
                    if (J == 3)
                    {
                        OBJ = WheelList3[SelectedWheels - 1];
                    }
                    if (J == 4)
                    {
                        OBJ = WheelList4[SelectedWheels - 1];
                    }
                    OBJ.SetActive(true);

                    OBJ.GetComponent<MeshRenderer>().material = Resources.Load("Materials/Wheel_" + SelectedWheelsColor) as Material;
                    if (PlayerPrefs.GetInt("HighQualityCars") == 0)
                    {
                        OBJ.GetComponent<MeshRenderer>().material.SetTexture("_Cube", null);
                        OBJ.GetComponent<RenderCubemapReflection>().enabled = false;
                    }
					else
					{
						OBJ.GetComponent<RenderCubemapReflection>().enabled = true;
						OBJ.GetComponent<RenderCubemapReflection>().Regenerate();

					}

                }
            }
			
			// Runs after the body material was changed and CubeMapCreated was reset above, so the
			// reflection is rebuilt from the new look.
			if (PlayerPrefs.GetInt("HighQualityCars") == 1 && CarType != 2){
				Body.GetComponent<RenderCubemapReflection>().Regenerate();
			}
        }
	}

	
	// This is when a player buys the car
	public void SaveCar()
	{
        // Writes the six selections and every purchase flag as 0 or 1. Keys join the ID and field
        // name without a separator: CarID 3 gives "Car_3SelectedPaint" and "Car_3Bought_Paint_1".
        // The loop bounds 10, 13, 14, 10, 10 and 10 must match the number of fields in each group,
        // since each field is read by reflection.
        int I = 0;
        PlayerPrefs.SetInt("Car_" + CarID + "SelectedPaint", SelectedPaint);
        PlayerPrefs.SetInt("Car_" + CarID + "SelectedDecals", SelectedDecals);
        PlayerPrefs.SetInt("Car_" + CarID + "SelectedWheels", SelectedWheels);
        PlayerPrefs.SetInt("Car_" + CarID + "SelectedWheelsColor", SelectedWheelsColor);
        PlayerPrefs.SetInt("Car_" + CarID + "SelectedGlass", SelectedGlass);
        PlayerPrefs.SetInt("Car_" + CarID + "SelectedNeon", SelectedNeon);

        for (I = 1; I <= 10; I++)
        {
            PlayerPrefs.SetInt("Car_" + CarID + "Bought_Paint_" + I, (bool)this.GetType().GetField("Bought_Paint_" + I).GetValue(this) ? 1 : 0); //Paint
        }

        for (I = 1; I <= 13; I++)
        {
            PlayerPrefs.SetInt("Car_" + CarID + "Bought_Decals_" + I, (bool)this.GetType().GetField("Bought_Decals_" + I).GetValue(this) ? 1 : 0); //Decals
        }
        for (I = 1; I <= 14; I++)
        {
            PlayerPrefs.SetInt("Car_" + CarID + "Bought_Wheels_" + I, (bool)this.GetType().GetField("Bought_Wheels_" + I).GetValue(this) ? 1 : 0); //Wheels
        }
        for (I = 1; I <= 10; I++)
        {
            PlayerPrefs.SetInt("Car_" + CarID + "Bought_WheelsColor_" + I, (bool)this.GetType().GetField("Bought_WheelsColor_" + I).GetValue(this) ? 1 : 0); //WheelsColor
        }
        for (I = 1; I <= 10; I++)
        {
            PlayerPrefs.SetInt("Car_" + CarID + "Bought_Glass_" + I, (bool)this.GetType().GetField("Bought_Glass_" + I).GetValue(this) ? 1 : 0); //Glass
        }
        for (I = 1; I <= 10; I++)
        {
            PlayerPrefs.SetInt("Car_" + CarID + "Bought_Neon_" + I, (bool)this.GetType().GetField("Bought_Neon_" + I).GetValue(this) ? 1 : 0); //Neon
        }
	}

	/// <summary>
	/// Reads back exactly the keys SaveCar writes. A key that was never saved reads as 0, so its
	/// selection becomes 0 and its flag false.
	/// </summary>
	public void LoadCar()
	{
		SelectedPaint = PlayerPrefs.GetInt("Car_" + CarID + "SelectedPaint");
		SelectedDecals = PlayerPrefs.GetInt("Car_" + CarID + "SelectedDecals");
		SelectedWheels = PlayerPrefs.GetInt("Car_" + CarID + "SelectedWheels");
		SelectedWheelsColor = PlayerPrefs.GetInt("Car_" + CarID + "SelectedWheelsColor");
		SelectedGlass = PlayerPrefs.GetInt("Car_" + CarID + "SelectedGlass");
		SelectedNeon = PlayerPrefs.GetInt("Car_" + CarID + "SelectedNeon");

        // P
		Bought_Paint_1 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_1") == 1 ? true : false;
		Bought_Paint_2 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_2") == 1 ? true : false;
		Bought_Paint_3 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_3") == 1 ? true : false;
		Bought_Paint_4 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_4") == 1 ? true : false;
		Bought_Paint_5 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_5") == 1 ? true : false;
		Bought_Paint_6 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_6") == 1 ? true : false;
		Bought_Paint_7 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_7") == 1 ? true : false;
		Bought_Paint_8 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_8") == 1 ? true : false;
		Bought_Paint_9 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_9") == 1 ? true : false;
		Bought_Paint_10 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Paint_10") == 1 ? true : false;

		// D
		Bought_Decals_1 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_1") == 1 ? true : false;
		Bought_Decals_2 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_2") == 1 ? true : false;
		Bought_Decals_3 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_3") == 1 ? true : false;
		Bought_Decals_4 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_4") == 1 ? true : false;
		Bought_Decals_5 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_5") == 1 ? true : false;
		Bought_Decals_6 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_6") == 1 ? true : false;
		Bought_Decals_7 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_7") == 1 ? true : false;
		Bought_Decals_8 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_8") == 1 ? true : false;
		Bought_Decals_9 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_9") == 1 ? true : false;
		Bought_Decals_10 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_10") == 1 ? true : false;
		Bought_Decals_11 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_11") == 1 ? true : false;
		Bought_Decals_12 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_12") == 1 ? true : false;	
		Bought_Decals_13 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Decals_13") == 1 ? true : false;
		
		//W
		Bought_Wheels_1 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_1") == 1 ? true : false;
		Bought_Wheels_2 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_2") == 1 ? true : false;
		Bought_Wheels_3 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_3") == 1 ? true : false;
		Bought_Wheels_4 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_4") == 1 ? true : false;
		Bought_Wheels_5 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_5") == 1 ? true : false;
		Bought_Wheels_6 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_6") == 1 ? true : false;
		Bought_Wheels_7 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_7") == 1 ? true : false;
		Bought_Wheels_8 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_8") == 1 ? true : false;
		Bought_Wheels_9 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_9") == 1 ? true : false;
		Bought_Wheels_10 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_10") == 1 ? true : false;
		Bought_Wheels_11 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_11") == 1 ? true : false;
		Bought_Wheels_12 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_12") == 1 ? true : false;	
		Bought_Wheels_13 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_13") == 1 ? true : false;	
		Bought_Wheels_14 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Wheels_14") == 1 ? true : false;
		
		// C
		Bought_WheelsColor_1 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_1") == 1 ? true : false;
		Bought_WheelsColor_2 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_2") == 1 ? true : false;
		Bought_WheelsColor_3 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_3") == 1 ? true : false;
		Bought_WheelsColor_4 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_4") == 1 ? true : false;
		Bought_WheelsColor_5 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_5") == 1 ? true : false;
		Bought_WheelsColor_6 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_6") == 1 ? true : false;
		Bought_WheelsColor_7 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_7") == 1 ? true : false;
		Bought_WheelsColor_8 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_8") == 1 ? true : false;
		Bought_WheelsColor_9 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_9") == 1 ? true : false;
		Bought_WheelsColor_10 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_WheelsColor_10") == 1 ? true : false;
		
		//G
		Bought_Glass_1 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_1") == 1 ? true : false;
		Bought_Glass_2 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_2") == 1 ? true : false;
		Bought_Glass_3 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_3") == 1 ? true : false;
		Bought_Glass_4 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_4") == 1 ? true : false;
		Bought_Glass_5 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_5") == 1 ? true : false;
		Bought_Glass_6 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_6") == 1 ? true : false;
		Bought_Glass_7 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_7") == 1 ? true : false;
		Bought_Glass_8 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_8") == 1 ? true : false;	
		Bought_Glass_9 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_9") == 1 ? true : false;
		Bought_Glass_10 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Glass_10") == 1 ? true : false;
		
		//N
		Bought_Neon_1 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_1") == 1 ? true : false;
		Bought_Neon_2 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_2") == 1 ? true : false;
		Bought_Neon_3 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_3") == 1 ? true : false;
		Bought_Neon_4 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_4") == 1 ? true : false;
		Bought_Neon_5 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_5") == 1 ? true : false;
		Bought_Neon_6 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_6") == 1 ? true : false;
		Bought_Neon_7 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_7") == 1 ? true : false;
		Bought_Neon_8 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_8") == 1 ? true : false;
		Bought_Neon_9 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_9") == 1 ? true : false;
		Bought_Neon_10 = PlayerPrefs.GetInt("Car_" + CarID + "Bought_Neon_10") == 1 ? true : false;
	}
	
	
	/// <summary>
	/// Accepted types are "Paint", "Glass", "Decal", "Wheel", "WheelsColor" and "Neon"; "Decal" and
	/// "Wheel" are singular, unlike the field names. An unknown type or out-of-range ID sets no
	/// flag, but the car is still saved and reloaded.
	/// </summary>
	public void UnlockItem(string Type, int ID)
	{
		
		if (Type == "Paint")
		{
			if (ID == 1)
			{
				Bought_Paint_1 = true;
			}
			if (ID == 2)
			{
				Bought_Paint_2 = true;
			}
			if (ID == 3)
			{
				Bought_Paint_3 = true;
			}
			if (ID == 4)
			{
				Bought_Paint_4 = true;
			}
			if (ID == 5)
			{
				Bought_Paint_5 = true;
			}
			if (ID == 6)
			{
				Bought_Paint_6 = true;
			}
			if (ID == 7)
			{
				Bought_Paint_7 = true;
			}
			if (ID == 8)
			{
				Bought_Paint_8 = true;
			}
			if (ID == 9)
			{
				Bought_Paint_9 = true;
			}
			if (ID == 10)
			{
				Bought_Paint_10 = true;
			}
		}
		if (Type == "Glass")
		{
			if (ID == 1)
			{
				Bought_Glass_1 = true;
			}
			if (ID == 2)
			{
				Bought_Glass_2 = true;
			}
			if (ID == 3)
			{
				Bought_Glass_3 = true;
			}
			if (ID == 4)
			{
				Bought_Glass_4 = true;
			}
			if (ID == 5)
			{
				Bought_Glass_5 = true;
			}
			if (ID == 6)
			{
				Bought_Glass_6 = true;
			}
			if (ID == 7)
			{
				Bought_Glass_7 = true;
			}
			if (ID == 8)
			{
				Bought_Glass_8 = true;
			}
			if (ID == 9)
			{
				Bought_Glass_9 = true;
			}
			if (ID == 10)
			{
				Bought_Glass_10 = true;
			}
		}
		if (Type == "Decal")
		{
			if (ID == 1)
			{
				Bought_Decals_1 = true;
			}
			if (ID == 2)
			{
				Bought_Decals_2 = true;
			}
			if (ID == 3)
			{
				Bought_Decals_3 = true;
			}
			if (ID == 4)
			{
				Bought_Decals_4 = true;
			}
			if (ID == 5)
			{
				Bought_Decals_5 = true;
			}
			if (ID == 6)
			{
				Bought_Decals_6 = true;
			}
			if (ID == 7)
			{
				Bought_Decals_7 = true;
			}
			if (ID == 8)
			{
				Bought_Decals_8 = true;
			}
			if (ID == 9)
			{
				Bought_Decals_9 = true;
			}
			if (ID == 10)
			{
				Bought_Decals_10 = true;
			}
			if (ID == 11)
			{
				Bought_Decals_11 = true;
			}
			if (ID == 12)
			{
				Bought_Decals_12 = true;
			}
			if (ID == 13)
			{
				Bought_Decals_13 = true;
			}
		}
		if (Type == "Wheel")
		{
			if (ID == 1)
			{
				Bought_Wheels_1 = true;
			}
			if (ID == 2)
			{
				Bought_Wheels_2 = true;
			}
			if (ID == 3)
			{
				Bought_Wheels_3 = true;
			}
			if (ID == 4)
			{
				Bought_Wheels_4 = true;
			}
			if (ID == 5)
			{
				Bought_Wheels_5 = true;
			}
			if (ID == 6)
			{
				Bought_Wheels_6 = true;
			}
			if (ID == 7)
			{
				Bought_Wheels_7 = true;
			}
			if (ID == 8)
			{
				Bought_Wheels_8 = true;
			}
			if (ID == 9)
			{
				Bought_Wheels_9 = true;
			}
			if (ID == 10)
			{
				Bought_Wheels_10 = true;
			}
			if (ID == 11)
			{
				Bought_Wheels_11 = true;
			}
			if (ID == 12)
			{
				Bought_Wheels_12 = true;
			}
			if (ID == 13)
			{
				Bought_Wheels_13 = true;
			}
			if (ID == 14)
			{
				Bought_Wheels_14 = true;
			}
		}
		if (Type == "WheelsColor")
		{
			if (ID == 1)
			{
				Bought_WheelsColor_1 = true;
			}
			if (ID == 2)
			{
				Bought_WheelsColor_2 = true;
			}
			if (ID == 3)
			{
				Bought_WheelsColor_3 = true;
			}
			if (ID == 4)
			{
				Bought_WheelsColor_4 = true;
			}
			if (ID == 5)
			{
				Bought_WheelsColor_5 = true;
			}
			if (ID == 6)
			{
				Bought_WheelsColor_6 = true;
			}
			if (ID == 7)
			{
				Bought_WheelsColor_7 = true;
			}
			if (ID == 8)
			{
				Bought_WheelsColor_8 = true;
			}
			if (ID == 9)
			{
				Bought_WheelsColor_9 = true;
			}
			if (ID == 10)
			{
				Bought_WheelsColor_10 = true;
			}
		}
		if (Type == "Neon")
		{
			if (ID == 1)
			{
				Bought_Neon_1 = true;
			}
			if (ID == 2)
			{
				Bought_Neon_2 = true;
			}
			if (ID == 3)
			{
				Bought_Neon_3 = true;
			}
			if (ID == 4)
			{
				Bought_Neon_4 = true;
			}
			if (ID == 5)
			{
				Bought_Neon_5 = true;
			}
			if (ID == 6)
			{
				Bought_Neon_6 = true;
			}
			if (ID == 7)
			{
				Bought_Neon_7 = true;
			}
			if (ID == 8)
			{
				Bought_Neon_8 = true;
			}
			if (ID == 9)
			{
				Bought_Neon_9 = true;
			}
			if (ID == 10)
			{
				Bought_Neon_10 = true;
			}
		}
		
		// Saving and then reloading persists the new flag and also writes the current Selected
		// values, so unsaved preview selections become stored.
		SaveCar();
		LoadCar();
	}
	
	/// <summary>
	/// Runs the randomization as a coroutine so the work is spread over several frames.
	/// </summary>
	public void RandomizeCar()
	{
		StartCoroutine(IERandomizeCar());
	}
	
	/// <summary>
	/// Picks random selections and applies them with the same material steps as
	/// SetCarCustomization. Unlike that method, it does not check ManualCustomized or CarType,
	/// always enables the neon renderers, and never saves, so a reload restores the stored look.
	/// </summary>
	IEnumerator IERandomizeCar()
	{
		// The materials copy is taken before the first yield and assigned back after the body
		// edits.
		Material[] mats = Body.GetComponent<MeshRenderer>().materials;
		
		// Uses the same name parsing as Start, but without the int.Parse fallback.
		if (gameObject.name.Length > 5 && int.TryParse(gameObject.name.Substring(4,2), out CarID)){
		}else if (int.TryParse(gameObject.name.Substring(4,1), out CarID)){
		}
		
		FindDecals(CarID);
		yield return null;
		
		// Random.Range with int arguments excludes the maximum, so paint, color, glass and neon
		// fall in 1 to 10.
		SelectedPaint = Random.Range(1, 11);
		// Decal choices run from 1 to TPCD.Length-1. With 13 textures the result is 1 to 12, and 1
		// keeps the APzero decal.
		SelectedDecals = Random.Range(1, TPCD.Length);
		// Wheels fall in 1 to 13, so slot 13, the 14th variant, is never picked here.
		SelectedWheels = Random.Range(1, 14);
		SelectedWheelsColor = Random.Range(1, 11);
		SelectedGlass = Random.Range(1, 11);
		SelectedNeon = Random.Range(1, 11);
		yield return null;

        mats[BodyShaderNum] = Resources.Load("Materials/Body_" + SelectedPaint) as Material;
        mats[GlassShaderNum] = Resources.Load("Materials/Glass_" + SelectedGlass) as Material;
		mats[BodyShaderNum].SetTexture("_DecalMap", null);
		mats[BodyShaderNum].SetTexture("_DecalMap", APzero);
        if (SelectedDecals - 1 > 0) mats[BodyShaderNum].SetTexture("_DecalMap", TempCarDecals[SelectedDecals - 1]);
        if (PlayerPrefs.GetInt("HighQualityCars") == 0)
        {
            mats[BodyShaderNum].SetTexture("_Cube", null);
            mats[GlassShaderNum].SetTexture("_Cube", null);
        }
		else
		{
			Body.GetComponent<RenderCubemapReflection>().CubeMapCreated = false;
		}
		Body.GetComponent<MeshRenderer>().materials = mats;
		
		yield return null;
			
		for (int i = 1; i <= 4; i++) {
			transform.FindChild("NeonLight_" + i).gameObject.GetComponent<MeshRenderer>().enabled = true;
			transform.FindChild("NeonLight_" + i).gameObject.GetComponent<MeshRenderer>().material = Resources.Load("Materials/Neon_" + SelectedNeon) as Material;
		}
		
		yield return null;
		
		// The lists are refilled and every variant hidden before one per corner is shown.
		FindWheels();
		DeactivateWheels();
		WheelList1[SelectedWheels - 1].SetActive(true);
		WheelList2[SelectedWheels - 1].SetActive(true);
		WheelList3[SelectedWheels - 1].SetActive(true);
		WheelList4[SelectedWheels - 1].SetActive(true);
		yield return null;
		
		
		for (int i = 1; i <= 4; i++) {
			GameObject TempGO = null;
			if (i == 1) {
				TempGO = WheelList1[SelectedWheels - 1];
			}
			if (i == 2) {
				TempGO = WheelList2[SelectedWheels - 1];
			}
			if (i == 3) {
				TempGO = WheelList3[SelectedWheels - 1];
			}
			if (i == 4) {
				TempGO = WheelList4[SelectedWheels - 1];
			}
			
			
			TempGO.GetComponent<MeshRenderer>().material = Resources.Load("Materials/Wheel_" + SelectedWheelsColor) as Material;
            if (PlayerPrefs.GetInt("HighQualityCars") == 0)
            {
                TempGO.GetComponent<MeshRenderer>().material.SetTexture("_Cube", null);
                TempGO.GetComponent<RenderCubemapReflection>().enabled = false;
            }
			else
			{
				TempGO.GetComponent<RenderCubemapReflection>().enabled = true;
				TempGO.GetComponent<RenderCubemapReflection>().Regenerate();
			}
			// Yields after each wheel so cubemap regeneration is spread over frames.
			yield return null;
		}
		
		// Only the raw load result is released; TempCarDecals keeps the textures it references.
		TPCD = null;
	}
	
	
	
    /// <summary>
    /// Flips LightsOn and mirrors it onto TempLight; nothing is saved.
    /// </summary>
    public void LightSwitch()
    {
        LightsOn = !LightsOn;
        TempLight.SetActive(LightsOn);
    }

	
	/// <summary>
	/// Seconds of unpaused time since the last forced pause; FixedUpdate resets it after 300.
	/// </summary>
	float adsTimer;
}
