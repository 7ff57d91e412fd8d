/*
 * Runs the lockpicking minigame while MainCarScript.Picklocking is true. Every TimerInterval
 * seconds, SelectButton lights the left or right button at random and allows one press. A correct
 * press moves the two lock pieces toward 0 by Difficulty; a wrong one counts a miss, and three
 * misses raise the car alarm. When both pieces reach 0, the car is unlocked and the minigame
 * closes. SetDif, run from OnEnable once TempCar is set, picks the pace and step size from a
 * number in the car's name.
 */
using UnityEngine;
using System;

public class PicklockingScript : MonoBehaviour
{

    float TimerInterval = 0.5f;
    float Timer;
    int Press, Missed;
    int Difficulty = 10;
    bool CanPress;

    [HideInInspector]
    public GameObject TempCar;

    public Texture2D NonActive, Active;
    public GameObject LeftButton, RightButton, LeftLock, RightLock;

    int CarID;
    [HideInInspector]
    public MainCarScript MCS;

    void Start()
    {
        MCS = GameObject.Find("Car").GetComponent<MainCarScript>();
    }

    void OnEnable()
    {
        if (TempCar != null) {
            SetDif ();
        }
    }
    
    public void SetDif () {
        // Parses two characters from index 4 when the name is longer than 5, else one, so the name
        // needs at least five characters. A failed parse leaves CarID at 0, which falls in the
        // easiest band.
        if (TempCar.name.Length > 5 && int.TryParse(TempCar.name.Substring(4, 2), out CarID))
        {
        }
        else if (int.TryParse(TempCar.name.Substring(4, 1), out CarID))
        {
        }

        // Lower numbers are easier: up to 5 gives 2 s per prompt and a step of 30, while 16 to 20
        // gives 0.4 s and a step of 5. An ID above 20 keeps the previous values. Example: starting
        // from 100, a step of 30 needs four correct presses (70, 40, 10, -20), and a step of 5
        // needs 21, since finishing needs a value below 0.
        if (CarID <= 5) {
            TimerInterval = 2f;
            Difficulty = 30;
        } else if (CarID <= 10) {
            TimerInterval = 0.8f;
            Difficulty = 20;
        } else if (CarID <= 15) {
            TimerInterval = 0.6f;
            Difficulty = 12;
        } else if (CarID <= 20) {
            TimerInterval = 0.4f;
            Difficulty = 5;
        }

        Debug.Log("Picklocking Difficulty: " + TimerInterval);
    }

    void SelectButton()
    {

        // Range(1, 3) on ints gives 1 or 2, the left or right button.
        int PressNum = UnityEngine.Random.Range(1, 3);

        if (PressNum == 1)
        {
            Press = PressNum;
            LeftButton.transform.Find("leftbtn_bg").GetComponent<UITexture>().mainTexture = Active;
            RightButton.transform.Find("rightbtn_bg").GetComponent<UITexture>().mainTexture = NonActive;
        }
        else if (PressNum == 2)
        {
            Press = PressNum;
            LeftButton.transform.Find("leftbtn_bg").GetComponent<UITexture>().mainTexture = NonActive;
            RightButton.transform.Find("rightbtn_bg").GetComponent<UITexture>().mainTexture = Active;
        }

        // Allows a single press. Correct and Wrong both clear it, so further clicks wait for the
        // next prompt.
        CanPress = true;
    }

    void Correct()
    {
        LeftLock.transform.localPosition = new Vector3(LeftLock.transform.localPosition.x, LeftLock.transform.localPosition.y - Difficulty, LeftLock.transform.localPosition.z);
        RightLock.transform.localPosition = new Vector3(RightLock.transform.localPosition.x, RightLock.transform.localPosition.y + Difficulty, RightLock.transform.localPosition.z);
        LeftButton.transform.Find("leftbtn_bg").GetComponent<UITexture>().mainTexture = NonActive;
        RightButton.transform.Find("rightbtn_bg").GetComponent<UITexture>().mainTexture = NonActive;
        CanPress = false;
    }

    void Wrong()
    {
        Missed++;
        // The alarm starts only if it is not already active, with a 300-second countdown. The miss
        // count resets only here or on finishing, so misses keep adding up while the alarm is on.
        if (Missed >= 3 && MCS.AlarmActive == false)
        {
            MCS.AlarmActive = true;
            GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().enabled = true;
            GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().AmmountOfSecondsForCountDown = 300;
            GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().SetupTimer();
            Missed = 0;
        }

        LeftButton.transform.Find("leftbtn_bg").GetComponent<UITexture>().mainTexture = NonActive;
        RightButton.transform.Find("rightbtn_bg").GetComponent<UITexture>().mainTexture = NonActive;
        CanPress = false;
    }

    void FinishPicklock()
    {
        // Moving the pieces back to 100 and -100 sets up the next attempt.
        LeftLock.transform.localPosition = new Vector3(LeftLock.transform.localPosition.x, 100, LeftLock.transform.localPosition.z);
        RightLock.transform.localPosition = new Vector3(RightLock.transform.localPosition.x, -100, RightLock.transform.localPosition.z);
        Missed = 0;
        MCS.UnlockCar(TempCar);

        if (GameObject.Find("NGUI_Tutorial") != null) { //if in tutorial as well
            TutorialScript Tutscript = GameObject.Find("UI Root").GetComponent<TutorialScript>();
            if (Tutscript.AtScreen == 8) {
                Tutscript.NextTutorialScreen(9);
            }
        }
        // Unless ads are disabled, a fake loading screen is shown after each unlock.
        if (PlayerPrefs.GetInt("DisableAds") != 1) {
            WelnoliaLoadingScreen.LoadingScreen.Instance.LoadFake(null);
        }

    }

    public void ExitPicklock()
    {
        LeftLock.transform.localPosition = new Vector3(LeftLock.transform.localPosition.x, 100, LeftLock.transform.localPosition.z);
        RightLock.transform.localPosition = new Vector3(RightLock.transform.localPosition.x, -100, RightLock.transform.localPosition.z);
        MCS.ExitPicklockFunction();
    }

    void Update()
    {
        if (MCS.Picklocking == true)
        {

            bool LeftFinish, RightFinish;
            LeftFinish = false;
            RightFinish = false;
            // The left piece is clamped to 0..200 and the right to -200..0. Crossing 0 marks that
            // side finished, and both must cross in the same frame's check before the unlock.
            if (LeftLock.transform.localPosition.y < 0)
            {
                LeftLock.transform.localPosition = new Vector3(LeftLock.transform.localPosition.x, 0, LeftLock.transform.localPosition.z);
                LeftFinish = true;
            }
            if (LeftLock.transform.localPosition.y > 200)
            {
                LeftLock.transform.localPosition = new Vector3(LeftLock.transform.localPosition.x, 200, LeftLock.transform.localPosition.z);
            }

            if (RightLock.transform.localPosition.y > 0)
            {
                RightLock.transform.localPosition = new Vector3(RightLock.transform.localPosition.x, 0, RightLock.transform.localPosition.z);
                RightFinish = true;
            }
            if (RightLock.transform.localPosition.y < -200)
            {
                RightLock.transform.localPosition = new Vector3(RightLock.transform.localPosition.x, -200, RightLock.transform.localPosition.z);
            }

            if (RightFinish == true && LeftFinish == true)
            {
                FinishPicklock();
                ExitPicklock();
            }

            // The prompt timer runs whether or not the player pressed, so an unanswered prompt is
            // replaced after TimerInterval.
            Timer += Time.deltaTime;

            if (Timer > TimerInterval)
            {
                Timer = 0;
                SelectButton();

            }

            Camera cam = GameObject.Find("UICamera").camera;
            RaycastHit hit;
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);

            if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit))
            {
                // When a charge is owned, any click that hits a collider spends one instant-unlock
                // charge and finishes at once. The button checks below still run for the same
                // click.
                if (PlayerPrefs.GetInt("IAP_InstantCarUnlock") > 0) {
                    PlayerPrefs.SetInt("IAP_InstantCarUnlock", PlayerPrefs.GetInt("IAP_InstantCarUnlock") - 1);
                    FinishPicklock();
                }

                if (hit.transform.name == "left_btn" && CanPress == true)
                {
                    if (Press == 1)
                    {
                        Correct();
                    }
                    else
                    {
                        Wrong();
                    }
                }

                if (hit.transform.name == "right_btn" && CanPress == true)
                {
                    if (Press == 2)
                    {
                        Correct();
                    }
                    else
                    {
                        Wrong();
                    }
                }

                if (hit.transform.name == "ExitPicklocking_btn")
                {
                    ExitPicklock();
                    //Called when you press exit
                }
            }
        }
    }

}
