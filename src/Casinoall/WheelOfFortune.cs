/*
 * Runs a ten-segment prize wheel in the casino screen. It keeps a persistent spin count: two to
 * begin with, plus one on each day-of-year change. It spins a single lit segment that slows down
 * over time, and pays out the segment it stops on. A click on the spin button, found by raycast in
 * Update, spends one spin and calls StartSpin. FixedUpdate then advances the light until
 * RotatingSpeed falls below zero, and StopSpin calls CheckPrice to grant coins or PlayerPrefs
 * items. StarTimer is shared by the three star animations in Update and FixedUpdate, so they
 * affect each other's timing.
 */
using System;
using UnityEngine;

public class WheelOfFortune : MonoBehaviour {
	
	public Save_score saves;
	
	public GameObject Stars_1;
	public GameObject Stars_2;
	public GameObject Stars_3;
	
	public Texture2D SpinActivate, SpinDeactivate;
	
	public int TotalPieces = 10;
	/// <summary>
	/// Base seconds each segment stays lit before the light moves on. FixedUpdate reads these by
	/// reflection and divides them by RotatingSpeed, so they must stay public and keep this exact
	/// naming.
	/// </summary>
	public float Piece_1_HoldingTime = 0.2f, Piece_2_HoldingTime = 0.2f, Piece_3_HoldingTime = 0.2f, Piece_4_HoldingTime = 0.2f, Piece_5_HoldingTime = 0.2f, Piece_6_HoldingTime = 0.2f, Piece_7_HoldingTime = 0.2f, Piece_8_HoldingTime = 0.2f, Piece_9_HoldingTime = 0.2f, Piece_10_HoldingTime = 0.2f;
	
	public float RotatingSpeed = 1f;
	/// <summary>
	/// Amount subtracted from RotatingSpeed on every fixed step while spinning; StartSpin
	/// randomises it.
	/// </summary>
	private float RotatingSpeedDecrease = 1f;
	
	/// <summary>
	/// 1-based index of the lit segment; CheckPrice pays out whatever this holds when the spin
	/// stops.
	/// </summary>
	private int ActivatedPiece = 1;
	
	private float RotatingTimer;
	
	private bool Spinning;
	
	public bool AllowSpin;
	
	private float StarTimer;
	
	/// <summary>
	/// Set by StopSpin to open a 6-second window in which Update animates the stars.
	/// </summary>
	private bool Finished;
	
	private float BackTim;
	
	[HideInInspector]
	public GameObject WheelPiece_1;
	[HideInInspector]
	public GameObject WheelPiece_2;
	[HideInInspector]
	public GameObject WheelPiece_3;
	[HideInInspector]
	public GameObject WheelPiece_4;
	[HideInInspector]
	public GameObject WheelPiece_5;
	[HideInInspector]
	public GameObject WheelPiece_6;
	[HideInInspector]
	public GameObject WheelPiece_7;
	[HideInInspector]
	public GameObject WheelPiece_8;
	[HideInInspector]
	public GameObject WheelPiece_9;
	[HideInInspector]
	public GameObject WheelPiece_10;
	
	public AudioClip WheelOfFortuneSound;
	public AudioClip WheelOfFortuneFinishSound;
	public AudioSource WheelOfFortuneSource;
		
	/// <summary>
	/// Adds a fresh, non-looping AudioSource to the main camera; spin and finish sounds are later
	/// played through it.
	/// </summary>
	AudioSource SetUpAudioSource(AudioClip clip) {
        AudioSource newAudio = Camera.main.gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.volume = 0.5f;
        newAudio.loop = false;
		newAudio.minDistance = 5f;
		newAudio.dopplerLevel = 0.0f;
        return newAudio;
    }
	
	private GameObject SpinsLeftTXT;
	private GameObject WinTXT;
	private Camera MyCam;
	
	/// <summary>
	/// Adds dot separators by digit count. For example, 1500 becomes "1.500", 12345 becomes
	/// "12.345" and 1234567 becomes "1.2345.67" after the second insert at index 5 lands in the
	/// shifted string. Lengths outside 4 to 7 are returned unchanged, so 500 stays "500".
	/// </summary>
	private string TurnIntToString(int Number){
		string intAsString = Number.ToString();
		if(intAsString.Length == 4){
		intAsString = intAsString.Insert(1, ".");	
		}
		else if(intAsString.Length == 5){
		intAsString = intAsString.Insert(2, ".");	
		}
		else if(intAsString.Length == 6){
		intAsString = intAsString.Insert(3, ".");	
		}
		else if(intAsString.Length == 7){
		intAsString = intAsString.Insert(1, ".");
		intAsString = intAsString.Insert(5, ".");			
		}
		return intAsString;
	}
	
	void Start () {
		
		WheelOfFortuneSource = SetUpAudioSource(WheelOfFortuneSound);
		
		SpinsLeftTXT = GameObject.Find("SpinsLeft");
		WinTXT = GameObject.Find("WinText");
		
		// New players start with 2 spins.
		if(!PlayerPrefs.HasKey("CasinoSpin")){
			PlayerPrefs.SetInt("CasinoSpin", 2);
		}
		
		// A missing key reads as 0, which no DayOfYear (1 to 366) equals. So the first launch also
		// adds a spin and shows 3.
		if(PlayerPrefs.GetInt("LastDayOfSpin") != System.DateTime.Now.DayOfYear){
			PlayerPrefs.SetInt("LastDayOfSpin", System.DateTime.Now.DayOfYear);
			PlayerPrefs.SetInt("CasinoSpin", PlayerPrefs.GetInt("CasinoSpin") + 1);
		}
		
		SpinsLeftTXT.GetComponent<UILabel>().text = string.Empty + PlayerPrefs.GetInt("CasinoSpin");
		
		WheelPiece_1 = transform.Find("LightPiece_1").gameObject;
		WheelPiece_2 = transform.Find("LightPiece_2").gameObject;
		WheelPiece_3 = transform.Find("LightPiece_3").gameObject;
		WheelPiece_4 = transform.Find("LightPiece_4").gameObject;
		WheelPiece_5 = transform.Find("LightPiece_5").gameObject;
		WheelPiece_6 = transform.Find("LightPiece_6").gameObject;
		WheelPiece_7 = transform.Find("LightPiece_7").gameObject;
		WheelPiece_8 = transform.Find("LightPiece_8").gameObject;
		WheelPiece_9 = transform.Find("LightPiece_9").gameObject;
		WheelPiece_10 = transform.Find("LightPiece_10").gameObject;
		
		// All segments start unlit; the first light appears on the first RotateNow.
		WheelPiece_1.SetActive(false);
		WheelPiece_2.SetActive(false);
		WheelPiece_3.SetActive(false);
		WheelPiece_4.SetActive(false);
		WheelPiece_5.SetActive(false);
		WheelPiece_6.SetActive(false);
		WheelPiece_7.SetActive(false);
		WheelPiece_8.SetActive(false);
		WheelPiece_9.SetActive(false);
		WheelPiece_10.SetActive(false);
		
		WinTXT.GetComponent<UILabel>().text = string.Empty;
		
		// Hides the casino screen and unpauses on load, so the wheel waits hidden until the screen
		// is opened elsewhere.
		CloseCasino();
	}
	
	/// <summary>
	/// Re-reads the stored spin count each time, so AllowSpin and the button texture follow any
	/// change made since the last call.
	/// </summary>
	public void CheckForSpin(){
		AllowSpin = false;
		if(PlayerPrefs.GetInt("CasinoSpin") > 0){
		AllowSpin = true;			
		Stars_1.SetActive(true);
		GameObject.Find("SpinNow_bg").GetComponent<UITexture>().mainTexture = SpinActivate;
		}
		else{
		GameObject.Find("SpinNow_bg").GetComponent<UITexture>().mainTexture = SpinDeactivate;
		Stars_1.SetActive(false);
		Stars_2.SetActive(false);
		Stars_3.SetActive(false);
		}
	}
	
	private void CloseCasino(){
		// A running spin blocks closing, so the payout always happens with the screen still
		// present.
		if(!Spinning){
		GameObject.Find("Car").GetComponent<MainCarScript>().NGUI_CasinoScreen.SetActive(false);
		saves.Pause = false;
		}
	}
	
	private void StartSpin(){
		RotatingTimer = 0f;
		ActivatedPiece = 1;
		// A start speed of 3 to 6 with a per-step decrease of 0.005 to 0.009 gives the spin
		// length. For example, 4.5 / 0.007 ≈ 643 fixed steps, about 12.9 s at a 0.02 s fixed step.
		RotatingSpeed = UnityEngine.Random.Range(3f, 6f);
		RotatingSpeedDecrease = UnityEngine.Random.Range(0.005f, 0.009f);	
		// Starting a spin clears the star counter and saves right away.
		saves.StarsCollectedForFreeSpin = 0;
		saves.save_on_android();
		
		WheelOfFortuneSource.loop = true;
		WheelOfFortuneSource.volume = 0.4f;
		WheelOfFortuneSource.clip = WheelOfFortuneSound;
		WheelOfFortuneSource.Play();
		
		Spinning = true;
	}
	
	private void StopSpin(){
		WheelOfFortuneSource.loop = false;
		WheelOfFortuneSource.Stop();		
		WheelOfFortuneSource.volume = 1f;
		WheelOfFortuneSource.PlayOneShot(WheelOfFortuneFinishSound);
		
		// Spinning is cleared before CheckPrice and CheckForSpin, so the button can be used again
		// as soon as the prize is shown.
		Spinning = false;
		CheckPrice();
		Finished = true;
		CheckForSpin();
	}
	
	void Update () {
		
		// After a spin ends, the stars cycle every 0.25 s for 6 s.
		if(Finished){
		BackTim = BackTim + Time.deltaTime;	
			if(BackTim > 6f){
				BackTim = 0;
				Finished = false;
			}
		
		StarTimer = StarTimer + Time.deltaTime;
		if(StarTimer > 0.25f){
		StarTimer = 0f;
		// Stars cycle 1→2→3→1. If none is active, nothing changes.
		if(Stars_1.activeSelf){
		Stars_1.SetActive(false);
		Stars_2.SetActive(true);
		Stars_3.SetActive(false);
		}
		else if(Stars_2.activeSelf){
		Stars_1.SetActive(false);
		Stars_3.SetActive(true);
		Stars_2.SetActive(false);
		}
		else if(Stars_3.activeSelf){
		Stars_2.SetActive(false);
		Stars_1.SetActive(true);
		Stars_3.SetActive(false);
		}
		}
		}
		
		if(MyCam == null){
			// Looked up lazily and cached, since the UI camera may not be found earlier.
			MyCam = GameObject.Find("UICamera").camera;
		}
		
		RaycastHit hit;
        Ray ray = MyCam.ScreenPointToRay(Input.mousePosition);
		
		if(Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit)){
			if(hit.transform.name == "SpinNow_Btn"){
				// Refreshes AllowSpin before the decrement, so a stored count of 0 rejects the
				// click.
				CheckForSpin();
				// The Spinning check stops a second click mid-spin from spending another spin or
				// restarting the wheel.
				if(AllowSpin && !Spinning){
					PlayerPrefs.SetInt("CasinoSpin", PlayerPrefs.GetInt("CasinoSpin") - 1);
					SpinsLeftTXT.GetComponent<UILabel>().text = string.Empty + PlayerPrefs.GetInt("CasinoSpin");
					StartSpin();
				}
				
			}
			if(hit.transform.name == "ExitCasino_Btn"){
				CloseCasino();
			}
		}
	}
	
	void FixedUpdate () {
		// While a spin is available, the stars idle at a slower 0.5 s cycle.
		if(AllowSpin){
		StarTimer = StarTimer + Time.deltaTime;
		if(StarTimer > 0.5f){
		StarTimer = 0f;
		if(Stars_1.activeSelf){
		Stars_1.SetActive(false);
		Stars_2.SetActive(true);
		Stars_3.SetActive(false);
		}
		else if(Stars_2.activeSelf){
		Stars_1.SetActive(false);
		Stars_3.SetActive(true);
		Stars_2.SetActive(false);
		}
		else if(Stars_3.activeSelf){
		Stars_2.SetActive(false);
		Stars_1.SetActive(true);
		Stars_3.SetActive(false);
		}
		}
		}
		
		if(Spinning){
		RotatingTimer = RotatingTimer + Time.deltaTime;
		// The threshold shrinks as speed rises. For example, 0.2 / 4 = 0.05 s per segment, but at
		// speed 0.1 it is 2 s, so the light visibly slows before stopping.
		if(RotatingTimer > (float)GetType().GetField("Piece_" + ActivatedPiece + "_HoldingTime").GetValue(this) / RotatingSpeed){
			RotatingTimer = 0f;
			RotateNow();
		}
		
		RotatingSpeed = RotatingSpeed - RotatingSpeedDecrease;
		// Crossing below zero ends the spin on this step. StopSpin then awards whichever segment
		// is lit.
		if(RotatingSpeed < 0f){
			RotatingSpeed = 0;
			StopSpin();
		}
		
		StarTimer = StarTimer + Time.deltaTime;
		if(StarTimer > 0.25f){
		StarTimer = 0f;
		if(Stars_1.activeSelf){
		Stars_1.SetActive(false);
		Stars_2.SetActive(true);
		Stars_3.SetActive(false);
		}
		else if(Stars_2.activeSelf){
		Stars_1.SetActive(false);
		Stars_3.SetActive(true);
		Stars_2.SetActive(false);
		}
		else if(Stars_3.activeSelf){
		Stars_2.SetActive(false);
		Stars_1.SetActive(true);
		Stars_3.SetActive(false);
		}
		}
		}
	}
	
	void RotateNow(){
		ActivatedPiece++;
		
		// Wraps from the last segment back to 1. TotalPieces above 10 would look up a field that
		// does not exist.
		if(ActivatedPiece > TotalPieces){
			ActivatedPiece = 1;
		}
		
		// Lights exactly one segment and turns all the others off.
		for(int i=1; i<=TotalPieces; i++){
			GameObject WheelPiece = (GameObject)GetType().GetField("WheelPiece_" + i).GetValue(this);
			if(i == ActivatedPiece){
				WheelPiece.SetActive(true);
			}
			else{
				WheelPiece.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each segment index maps to one prize. Coins go through saves.AddMoney, and item prizes
	/// increment PlayerPrefs counters. Segments 3 and 8 both give 500 coins, and 4 and 9 both give
	/// 250.
	/// </summary>
	public void CheckPrice(){
		if(ActivatedPiece == 1){
			Debug.Log("Price: " + ActivatedPiece);
			saves.AddMoney(1500);
			WinTXT.GetComponent<UILabel>().text = "You have won 1500 coins!";
		}

		if(ActivatedPiece == 2){
			Debug.Log("Price: " + ActivatedPiece);
			PlayerPrefs.SetInt("IAP_LoseCops", PlayerPrefs.GetInt("IAP_LoseCops") + 1);
			WinTXT.GetComponent<UILabel>().text = "You have won a lose cops!";
		}
				
		if(ActivatedPiece == 3){
			Debug.Log("Price: " + ActivatedPiece);
			saves.AddMoney(500);
			WinTXT.GetComponent<UILabel>().text = "You have won 500 coins!";
		}
				
		if(ActivatedPiece == 4){
			Debug.Log("Price: " + ActivatedPiece);
			saves.AddMoney(250);
			WinTXT.GetComponent<UILabel>().text = "You have won 250 coins!";
		}

		if(ActivatedPiece == 5){
			Debug.Log("Price: " + ActivatedPiece);
			PlayerPrefs.SetInt("IAP_InstantCarUnlock", PlayerPrefs.GetInt("IAP_InstantCarUnlock") + 1);
			WinTXT.GetComponent<UILabel>().text = "You have won a instant unlock!";
		}
		
		if(ActivatedPiece == 6){
			Debug.Log("Price: " + ActivatedPiece);
			saves.AddMoney(1000);
			WinTXT.GetComponent<UILabel>().text = "You have won 1000 coins!";
		}
		
		if(ActivatedPiece == 7){
			Debug.Log("Price: " + ActivatedPiece);
			saves.AddMoney(5000);
			WinTXT.GetComponent<UILabel>().text = "You have won 5000 coins!";
		}
		
		if(ActivatedPiece == 8){
			Debug.Log("Price: " + ActivatedPiece);
			saves.AddMoney(500);
			WinTXT.GetComponent<UILabel>().text = "You have won 500 coins!";
		}
		
		if(ActivatedPiece == 9){
			Debug.Log("Price: " + ActivatedPiece);
			saves.AddMoney(250);
			WinTXT.GetComponent<UILabel>().text = "You have won 250 coins!";
		}
		
		if(ActivatedPiece == 10){
			Debug.Log("Price: " + ActivatedPiece);
			saves.AddMoney(2000);
			PlayerPrefs.SetInt("IAP_InstantCarUnlock", PlayerPrefs.GetInt("IAP_InstantCarUnlock") + 1);
			WinTXT.GetComponent<UILabel>().text = "You have won 2000 coins and a instant unlock!";
		}
			
		// Refreshes the shown balance after any coin prize, using the dotted format.
		GameObject MoneyLabel = GameObject.Find("MoneyLabel");
		MoneyLabel.GetComponent<UILabel>().text = TurnIntToString(saves.Money);	
	}
}
