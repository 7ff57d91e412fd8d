/*
 * Shows the garage screens, checks whether the saved money covers the upgrade, and leaves the
 * garage when a click's ray from the UI camera hits the back button. Leaving unpauses the game and
 * disables this component.
 */
using UnityEngine;

public class GarageScript : MonoBehaviour
{
	public Save_score saves;
	public GameObject GarageScreen;
	public GameObject MainScreen;
	public UILabel UpgradePriceLabel;
	public int UpgradePrice = 1000;
	public bool CanUpgrade;

	public void ShowMainScreen()
	{
		GarageScreen.SetActive(true);
		if (MainScreen != null)
		{
			MainScreen.SetActive(true);
		}
	}

	// Whether the money covers the upgrade's price, shown on the screen
	public void CheckUpgradePrice()
	{
		CanUpgrade = saves.Money >= UpgradePrice;
		if (UpgradePriceLabel != null)
		{
			// Money equal to the price is enough: 1000 against a price of 1000 shows just the
			// price.
			UpgradePriceLabel.text = CanUpgrade ? UpgradePrice.ToString() : UpgradePrice + " - not enough money";
		}
	}

	// Undoes PlayerMovement.EnterGarage
	public void LeaveGarage()
	{
		MainCarScript MCS = GameObject.Find("Car").GetComponent<MainCarScript>();
		if (MCS.GarageHouseAds != null)
		{
			MCS.GarageHouseAds.SetActive(false);
		}
		GarageScreen.SetActive(false);
		GameObject.Find("Car Camera Rig1").GetComponent<AutoCam>().enabled = false;
		MCS.CameraFunction("Back");
		saves.Pause = false;
		// With this component off, Update no longer runs, so clicks are ignored until it is
		// enabled again.
		enabled = false;
	}

	void Update()
	{
		Camera _NGUI_Camera = GameObject.Find("UICamera").camera;

		RaycastHit hit;
		Ray ray = _NGUI_Camera.ScreenPointToRay(Input.mousePosition);

		if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit))
		{
			if (hit.transform.name == "GarageBack_btn")
			{
				LeaveGarage();
			}
		}
	}
}
