/*
 * Shows a daily-login reward popup. On start, it checks whether today falls 1 to 7 days after the
 * first recorded play day, and whether the stored DailyReward step matches that day. If so, it
 * pays the next of seven rising coin amounts, shows the matching check texture and plays a sound.
 * Otherwise the popup deactivates itself. Any mouse click sends an analytics event and destroys
 * the popup.
 */
using UnityEngine;
using System;

public class dailybonus : MonoBehaviour {
    public Save_score saves;
	/// <summary>
	/// Looked up by reflection as "Check_" + i, so they must stay public and keep this naming.
	/// </summary>
	public Texture2D Check_1, Check_2, Check_3, Check_4, Check_5, Check_6, Check_7;
	private bool SetThisActive;
	
	
    public AudioClip BuySound;
    public AudioSource BuySoundSource;

    AudioSource SetUpAudioSource(AudioClip clip, float vol = 0.5f)
    {
        AudioSource newAudio = Camera.main.gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.volume = vol;
        newAudio.loop = false;
        newAudio.minDistance = 5f;
        newAudio.dopplerLevel = 0.0f;
        return newAudio;
    }
	// Use this for initialization
	void Start () {
        BuySoundSource = SetUpAudioSource(BuySound, 0.5f);
		SetThisActive = false;
		// The first day is recorded once as a day-of-year number and never changed here.
		if(!PlayerPrefs.HasKey("FirstDay")){
			PlayerPrefs.SetInt("FirstDay", System.DateTime.Now.DayOfYear);
		}
		for(int i=1; i<=7; i++){
			// Matches day i only when exactly i days have passed and the previous i-1 rewards were
			// taken. For example, three days after FirstDay with DailyReward 2, i = 3 pays 1000
			// coins and sets DailyReward to 3.
			if(System.DateTime.Now.AddDays(-i).DayOfYear == PlayerPrefs.GetInt("FirstDay") && PlayerPrefs.GetInt("DailyReward") == i-1){
				PlayerPrefs.SetInt("DailyReward", PlayerPrefs.GetInt("DailyReward") + 1);
				transform.Find("background").GetComponent<UITexture>().mainTexture = (Texture2D)GetType().GetField("Check_" + i).GetValue(this);
				SetThisActive = true;
                BuySoundSource.PlayOneShot(BuySound);
				if(i==1){
				     saves.AddMoney(200);		
					}
				if(i==2){
				     saves.AddMoney(600);		
					}
				if(i==3){
					saves.AddMoney(1000);		
					}
				if(i==4){
				     saves.AddMoney(1600);		
					}
				if(i==5){
				     saves.AddMoney(2000);		
					}
				if(i==6){
				     saves.AddMoney(3000);		
					}
				if(i==7){
				     saves.AddMoney(4000);		
					}
					
					GameObject MoneyLabel = GameObject.Find("MoneyLabel");
					if(MoneyLabel != null){
					MoneyLabel.GetComponent<UILabel>().text = saves.Money.ToString();
					}
					
				// Only one reward is paid per start.
				break;
			}
		}	
		
		// With no reward due, the popup is hidden and Update never runs.
		if(!SetThisActive){
		gameObject.SetActive(false);	
		}
	}
	
	void CloseNow(){
		// Reports the reward step reached before removing the popup.
		Analytics.gua.sendEventHit("DailyBonus", PlayerPrefs.GetInt("DailyReward").ToString(), null, -1);
	Destroy(gameObject);	
	}
	
	// Update is called once per frame
	void Update () {
	
	if(Input.GetMouseButtonDown(0)){
	CloseNow();
	}
	
	}
}
