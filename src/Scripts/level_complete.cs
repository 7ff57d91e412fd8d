/*
 * Shows the game-over screen, advancing and saving the level number when the level was completed;
 * SkipLevel advances the same way, then records the current scene and loads scene 4 through the
 * loading screen.
 */
using UnityEngine;
using WelnoliaLoadingScreen;

public class level_complete : MonoBehaviour
{
	public Save_score saves;
	public GameObject GameOverScreen;

	public void ShowGameOverScreen()
	{
		GameOverScreen.SetActive(true);
		if (saves.level_comp)
		{
			NextLevel();
		}
	}

	public void SkipLevel()
	{
		NextLevel();
		PlayerPrefs.SetString("PreviousScene", Application.loadedLevelName);
		PlayerPrefs.SetInt("LoadSceneNumber", 4);
		GameObject.Find("NGUI_LoadingUP").GetComponent<LoadingScreen>().OpenClose(2);
	}

	void NextLevel()
	{
		saves.TotalFinishedLevels++;
		saves.current_lvl++;
		saves.save_on_android();
	}
}
