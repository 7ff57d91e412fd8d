/*
 * Steps a blocking tutorial through eleven overlay screens. StartTutorial shows the first screen.
 * While the tutorial is active and not on hold, Update keeps the game paused and advances when the
 * NextTutorialScreen_Btn collider is clicked through the UICamera. Screens 1–5 go straight to the
 * next one; screens 6–10 hide the blockers, unpause the game and wait on hold until
 * NextTutorialScreen is called again; screen 11 closes the tutorial. Update itself moves from
 * screen 7 to 8 once TempCar comes within 10 units of MissionCar.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour {

	public Save_score saves;
	public GameObject Tutorial;
	public GameObject Screen_1;
	public GameObject Screen_2;
	public GameObject Screen_3;
	public GameObject Screen_4;
	public GameObject Screen_5;
	public GameObject Screen_6;
	public GameObject Screen_7;
	public GameObject Screen_8;
	public GameObject Screen_9;
	public GameObject Screen_10;
	public GameObject Screen_11;
	public GameObject Bl1;
	public GameObject Bl2;
	public int AtScreen;

	bool TutorialIsActive;
	public bool TutorialOnHold;
	public bool DisableMissions;

	MainCarScript MCS;

	Camera MyCam;

	void Start()
	{
		// Needs an object named "Car" with a MainCarScript at start, because Update reads its
		// TempCar and MissionCar.
		MCS = GameObject.Find("Car").GetComponent<MainCarScript>();
	}

	public void StartTutorial()
	{
		Tutorial.SetActive(true);
		AtScreen = 0;

		TutorialIsActive = true;
		CloseAllScreens();
		NextTutorialScreen(1);
	}

	public void CloseTutorial()
	{
		// Records the tutorial as finished in PlayerPrefs, so both finishing at screen 11 and
		// skipping are saved.
		PlayerPrefs.SetInt("TutorialFinished", 1);
		TutorialIsActive = false;
		DisableMissions = false;
		saves.Pause = false;
		CloseAllScreens();
		Tutorial.SetActive(false);
	}

	/// <summary>
	/// Clears any hold, hides every screen, shows both blockers, then shows the screen for num. A
	/// num outside 1–11 leaves all screens hidden while the blockers stay up.
	/// </summary>
	public void NextTutorialScreen(int num)
	{
		TutorialOnHold = false;
		AtScreen = num;
		CloseAllScreens();
		Bl1.SetActive(true);
		Bl2.SetActive(true);
		if(num == 1)
		{
			Screen_1.SetActive(true);
		}
		if(num == 2)
		{
			Screen_2.SetActive(true);
		}
		if(num == 3)
		{
			Screen_3.SetActive(true);
		}
		if(num == 4)
		{
			Screen_4.SetActive(true);
		}
		if(num == 5)
		{
			Screen_5.SetActive(true);
		}
		if(num == 6)
		{
			Screen_6.SetActive(true);
		}
		if(num == 7)
		{
			Screen_7.SetActive(true);
		}
		if(num == 8)
		{
			Screen_8.SetActive(true);
		}
		if(num == 9)
		{
			Screen_9.SetActive(true);
		}
		if(num == 10)
		{
			Screen_10.SetActive(true);
		}
		if(num == 11)
		{
			Screen_11.SetActive(true);
		}
	}

	public void SkipTutorial()
	{
		CloseTutorial();
	}

	void CloseAllScreens()
	{
		Screen_1.SetActive(false);
		Screen_2.SetActive(false);
		Screen_3.SetActive(false);
		Screen_4.SetActive(false);
		Screen_5.SetActive(false);
		Screen_6.SetActive(false);
		Screen_7.SetActive(false);
		Screen_8.SetActive(false);
		Screen_9.SetActive(false);
		Screen_10.SetActive(false);
		Screen_11.SetActive(false);
	}

	public void NextButtonClick()
	{
		CloseAllScreens();
		if(AtScreen == 1)
		{
			NextTutorialScreen(2);
		}
		else if(AtScreen == 2)
		{
			NextTutorialScreen(3);
		}
		else if(AtScreen == 3)
		{
			NextTutorialScreen(4);
		}
		else if(AtScreen == 4)
		{
			NextTutorialScreen(5);
		}
		else if(AtScreen == 5)
		{
			NextTutorialScreen(6);
		}
		else if(AtScreen == 6)
		{
			// Hold stops Update from pausing the game again and from reading the Next button, so
			// the player can act until NextTutorialScreen is called again.
			Bl1.SetActive(false);
			Bl2.SetActive(false);
			saves.Pause = false;
			TutorialOnHold = true;
		}
		else if(AtScreen == 7)
		{
			Bl1.SetActive(false);
			Bl2.SetActive(false);
			saves.Pause = false;
			TutorialOnHold = true;
		}
		else if(AtScreen == 8)
		{
			Bl1.SetActive(false);
			Bl2.SetActive(false);
			saves.Pause = false;
			TutorialOnHold = true;
		}
		else if(AtScreen == 9)
		{
			Bl1.SetActive(false);
			Bl2.SetActive(false);
			saves.Pause = false;
			TutorialOnHold = true;
		}
		else if(AtScreen == 10)
		{
			Bl1.SetActive(false);
			Bl2.SetActive(false);
			saves.Pause = false;
			TutorialOnHold = true;
		}
		else if(AtScreen == 11)
		{
			CloseTutorial();
		}
	}


	void Update()
	{
		if(TutorialIsActive)
		{
			if(AtScreen == 7)
			{
				// Checked every frame on screen 7: with TempCar 9 units from MissionCar, screen 8
				// opens.
				if(MCS.TempCar != null && MCS.MissionCar != null)
				{
					if(Vector3.Distance(MCS.TempCar.transform.position, MCS.MissionCar.transform.position) < 10)
					{
						NextTutorialScreen(8);
					}
				}
			}
		}

		if(TutorialIsActive == true && TutorialOnHold == false)
		{
			// Pause is forced back to true every frame while the tutorial is not on hold.
			saves.Pause = true;
			
			if (MyCam == null)
			{
				// The UI camera is found once and then reused.
				MyCam  = GameObject.Find ("UICamera").camera;
			}

			RaycastHit hit;
			Ray ray = MyCam.ScreenPointToRay(Input.mousePosition);
			
			if(Input.GetMouseButtonDown(0))        //Left mouse button pressed
			{
				if(Physics.Raycast(ray, out hit))
				{
					if(hit.transform.name == "NextTutorialScreen_Btn")
					{
						NextButtonClick();
					}
				}
			}
			
		}

	}


}
