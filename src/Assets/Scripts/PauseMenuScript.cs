/*
 * Handles clicks on the pause menu and its settings panel. Each frame while enabled, it casts a
 * ray from the UI camera at the mouse and, on a left click, matches the hit object's name against
 * button names. With the settings panel closed, the pause buttons act: resume, shop, lose cops,
 * skip level and scene changes. With it open, only the settings toggles act, and quit works in
 * both states. Settings are stored as 0/1 PlayerPrefs ints, which SetSettingsButtons mirrors in
 * the alpha of three indicator textures. Resume and shop disable this component, so it handles no
 * clicks until something enables it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelnoliaLoadingScreen;

public class PauseMenuScript : MonoBehaviour {

    public Save_score saves;
    GameObject TempCar;
    public GameObject PauseMenu, SettingsMenu, ShopMenu, AYS;
    public GameObject S1, S2, S3;
    bool SkipButtonPressed, NotOwned;

   void Start () {
	}

    /// <summary>
    /// Found by name on first use and cached, so the scene lookup runs once rather than every
    /// frame.
    /// </summary>
    Camera MyCam;
    void Update() {
        // Written every frame while this component runs. Only Resume writes 0, and it also
        // disables the component so the 1 is not written again on the next frame.
        PlayerPrefs.SetInt("PopOpen", 1);

        if (MyCam == null) {
            MyCam = GameObject.Find("UICamera").camera;
        }

        RaycastHit hit;
        Ray ray = MyCam.ScreenPointToRay(Input.mousePosition);

        if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit)) {

            if (hit.transform.name == "Quit_Btn" || hit.transform.name == "Quit_btn") {
                Application.Quit();
            }

            if (!SettingsMenu.activeSelf) {
                if (hit.transform.name == "Resume_btn") {
                    GameObject.Find("Car").GetComponent<MainCarScript>().PauseMenuHouseAds.SetActive(false);
                    saves.Pause = false;
                    PlayerPrefs.SetInt("PopOpen", 0);
                    PauseMenu.SetActive(false);
                    enabled = false;

                    // The car's velocity kept in saves.CarVel is put back only when OnFoot is
                    // false; on foot, no velocity is restored.
                    if (GameObject.Find("Car").GetComponent<MainCarScript>().OnFoot == false) {
                        TempCar = GameObject.Find("Car").GetComponent<MainCarScript>().TempCar;
                        TempCar.rigidbody.velocity = saves.CarVel;
                    }
                }

                if (hit.transform.name == "OpenShop_btn") { //shop button pressed
                    PauseMenu.SetActive(false);
                    ShopMenu.SetActive(true);
                    GameObject.Find("UI Root").GetComponent<ShopScript>().enabled = true;
    
                    if (GameObject.Find("HouseAds") != null) {
                        GameObject.Find("HouseAds").GetComponent<houseadnew>().StartAds();
                    }
                    enabled = false;
                }

                if (hit.transform.name == "LoseCops_Btn") { //remove cops
                    // A lose-cops charge is spent only when at least one is owned and the alarm is
                    // active. With a count of 0 or no alarm, the click does nothing. Otherwise the
                    // alarm is cleared, the countdown is reset to 300 and the score counter is
                    // disabled.
                    if (PlayerPrefs.GetInt("IAP_LoseCops") > 0) {
                        if (GameObject.Find("Car").GetComponent<MainCarScript>().AlarmActive == true) {
                            GameObject.Find("Car").GetComponent<MainCarScript>().AlarmActive = false;
                            PlayerPrefs.SetInt("IAP_LoseCops", PlayerPrefs.GetInt("IAP_LoseCops") - 1);
                            GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().AmmountOfSecondsForCountDown = 300;
                            GameObject.Find("ScoreCounterScript").GetComponent<score_counter>().enabled = false;
                        }
                    }
                }

                if (hit.transform.name == "Skip_btn") {
                    AYS.SetActive(true);
                    SkipButtonPressed = true;
                }

                // Acts only after Skip_btn has opened the confirmation, so a click on AYS_Yes
                // without it is ignored. When NotOwned is set, the click plays the buy sound and
                // starts a purchase through Unibiller instead of skipping, and clears NotOwned.
                if (hit.transform.name == "AYS_Yes" && SkipButtonPressed == true) {
                    if (NotOwned == false) {
                        SkipButtonPressed = false;
                        AYS.SetActive(false);
                        saves.TotalUsedLevelSkip++;
                        GetComponent<level_complete>().SkipLevel();
                    }
                    else {
                        NotOwned = false;
                        GetComponent<HUD_CameraScript>().BuySoundSource.PlayOneShot(GetComponent<HUD_CameraScript>().BuySound);
                        Unibiller.initiatePurchase("pack_8", string.Empty);
                    }
                }

                // Closing the confirmation clears both flags, so the next Yes needs a fresh Skip
                // press.
                if (hit.transform.name == "AYS_No") {
                    AYS.SetActive(false);
                    SkipButtonPressed = false;
                    NotOwned = false;
                }

                // Scene changes go through the loading screen. LoadSceneNumber tells it which
                // scene to load (2 here, 1 for the garage, 4 for replay), and OpenClose(2) starts
                // it.
                if (hit.transform.name == "select_btn") { //back to level selection screen
                    PlayerPrefs.SetInt("LoadSceneNumber", 2);
                    GameObject NGUILoadingScreen = GameObject.Find("NGUI_LoadingUP");
                    NGUILoadingScreen.GetComponent<LoadingScreen>().OpenClose(2);
                }

                if (hit.transform.name == "more_btn") {
                    saves.more_games_fun();
                }

                if (hit.transform.name == "customize_btn") { //go to garage
                    PlayerPrefs.SetInt("LoadSceneNumber", 1);
                    GameObject NGUILoadingScreen = GameObject.Find("NGUI_LoadingUP");
                    NGUILoadingScreen.GetComponent<LoadingScreen>().OpenClose(2);
                }

                if (hit.transform.name == "replay_btn") { //replay level
                    PlayerPrefs.SetString("PreviousScene", Application.loadedLevelName);
                    PlayerPrefs.SetInt("LoadSceneNumber", 4);
                    GameObject NGUILoadingScreen = GameObject.Find("NGUI_LoadingUP");
                    NGUILoadingScreen.GetComponent<LoadingScreen>().OpenClose(2);
                }
                

                if (hit.transform.name == "Settings_btn") {
                    if (!SettingsMenu.activeSelf) {
                        SettingsMenu.SetActive(true);

                        // All three indicators are refreshed when the panel opens, so they match
                        // the stored prefs.
                        SetSettingsButtons(1);
                        SetSettingsButtons(2);
                        SetSettingsButtons(3);

                    } else {
                        SettingsMenu.SetActive(false);
                    }
                }

            }
            if (SettingsMenu.activeSelf) {

                if (hit.transform.name == "DoneButton") {
                    SettingsMenu.SetActive(false);
                }

                if (hit.transform.name == "QualityButton") {
                    // Each toggle flips its pref between 0 and 1. An unset key reads as 0, so the
                    // first press stores 1. Only the matching indicator is refreshed afterwards.
                    if (PlayerPrefs.GetInt("HighQualityCars") == 1) {
                        PlayerPrefs.SetInt("HighQualityCars", 0);
                    } else {
                        PlayerPrefs.SetInt("HighQualityCars", 1);
                    }

                    SetSettingsButtons(1);
                }

                if (hit.transform.name == "MuteSound") {
                    if (PlayerPrefs.GetInt("MuteSound") == 1) {
                        PlayerPrefs.SetInt("MuteSound", 0);
                        // Sound mute takes effect at once through the global listener volume;
                        // MuteMusic below only stores its pref.
                        AudioListener.volume = 1;
                    } else {
                        PlayerPrefs.SetInt("MuteSound", 1);
                        AudioListener.volume = 0;
                    }

                    SetSettingsButtons(2);
                }

                if (hit.transform.name == "MuteMusic") {
                    if (PlayerPrefs.GetInt("MuteMusic") == 1) {
                        PlayerPrefs.SetInt("MuteMusic", 0);
                    } else {
                        PlayerPrefs.SetInt("MuteMusic", 1);
                    }

                    SetSettingsButtons(3);
                }

            }
        }
    }

    /// <summary>
    /// num picks the indicator: 1 for quality, 2 for sound, 3 for music. Its texture alpha becomes
    /// 1 when the pref is 1 and 0 when it is 0. Any other stored value, or a num outside 1 to 3,
    /// leaves every texture unchanged. Example: SetSettingsButtons(2) with MuteSound at 1 makes S2
    /// fully opaque.
    /// </summary>
    void SetSettingsButtons(int num) {
        if (PlayerPrefs.GetInt("HighQualityCars") == 1 && num == 1) {
            Color c = S1.GetComponent<UITexture>().color;
            c.a = 1f;
            S1.GetComponent<UITexture>().color = c;
        } else if (PlayerPrefs.GetInt("HighQualityCars") == 0 && num == 1) {
            Color c = S1.GetComponent<UITexture>().color;
            c.a = 0f;
            S1.GetComponent<UITexture>().color = c;
        }

        if (PlayerPrefs.GetInt("MuteSound") == 1 && num == 2) {
            Color c = S2.GetComponent<UITexture>().color;
            c.a = 1f;
            S2.GetComponent<UITexture>().color = c;
        }
        else if (PlayerPrefs.GetInt("MuteSound") == 0 && num == 2) {
            Color c = S2.GetComponent<UITexture>().color;
            c.a = 0f;
            S2.GetComponent<UITexture>().color = c;
        }

        if (PlayerPrefs.GetInt("MuteMusic") == 1 && num == 3) {
            Color c = S3.GetComponent<UITexture>().color;
            c.a = 1f;
            S3.GetComponent<UITexture>().color = c;
        }
        else if (PlayerPrefs.GetInt("MuteMusic") == 0 && num == 3) {
            Color c = S3.GetComponent<UITexture>().color;
            c.a = 0f;
            S3.GetComponent<UITexture>().color = c;
        }

    }

    /// <summary>
    /// Loads a scene additively and asynchronously, on top of the open one, and logs once the
    /// operation has finished. It must be run as a coroutine for the wait to happen.
    /// </summary>
    IEnumerator LoadingLevel(string Name) {
        AsyncOperation async = Application.LoadLevelAdditiveAsync(Name);
        yield return async;
        Debug.Log("Loading complete");
    }

}
