/*
 * Runs the in-game shop panel. Start writes the money label, then hides the panel and disables the
 * component, so Update only polls input while the shop is enabled. Enabling it refreshes the item
 * counts from PlayerPrefs and the four money labels from saves.Money. Each left click casts a ray
 * from the UICamera and acts on the name of the object hit: it closes the shop, calls
 * saves.more_games_fun, or starts a Unibiller purchase and redraws the matching label. CloseShop
 * unpauses the game, restores the car's saved velocity and disables the component again.
 */
using UnityEngine;

public class ShopScript : MonoBehaviour {

	public Save_score saves;
	public GameObject NGUI_Shop;

	public GameObject Item1Ammount;
	public GameObject Item2Ammount;
	public GameObject Item3Ammount;
	public GameObject Item4Ammount;
	public GameObject Item5Ammount;
	public GameObject Item6Ammount;
	public GameObject Item7Ammount;
	public GameObject Item8Ammount;

	GameObject ll;

	public AudioClip ClickSound;
	public AudioClip BuySound;
	public AudioSource AudioSource;

	/// <summary>
	/// Each call adds another AudioSource to the main camera. The clip set here matters little,
	/// because every playback in this class uses PlayOneShot with its own clip.
	/// </summary>
	private AudioSource SetUpAudioSource (AudioClip clip, float vol = 0.5f)
	{
		AudioSource result = Camera.main.gameObject.AddComponent<AudioSource> ();
		result.clip = clip;
		result.volume = vol;
		result.loop = false;
		result.minDistance = 5;
		result.dopplerLevel = 0f; 
		return result;
	}

	/// <summary>
	/// Groups digits with dots in the decimal string: 1234 → "1.234", 12345 → "12.345", 123456 →
	/// "123.456". For seven digits the first dot goes in at index 1 and the second at index 5 of
	/// the already lengthened string, so 1234567 → "1.234567" → "1.234.567". Strings of any other
	/// length come back unchanged.
	/// </summary>
	private string TurnIntToString(int Number)
	{
		string newMoney = Number.ToString();
		
		if (newMoney.Length == 4)
		{
			newMoney = newMoney.Insert(1, ".");
		}
		else if (newMoney.Length == 5)
		{
			newMoney = newMoney.Insert(2, ".");
		}
		else if (newMoney.Length == 6)
		{
			newMoney = newMoney.Insert(3, ".");
		}
		else if (newMoney.Length == 7)
		{
			newMoney = newMoney.Insert(1, ".");
			newMoney = newMoney.Insert(5, ".");
		}
		
		return newMoney;
	}

	void Start () 
	{
		// The second call overwrites the field, so AudioSource ends up as the BuySound source, and
		// both sources stay on the camera.
		AudioSource = SetUpAudioSource (ClickSound, 0.5f);
		AudioSource = SetUpAudioSource (BuySound, 0.5f);

		ll = GameObject.Find("MoneyLabel");
		ll.GetComponent<UILabel>().text = TurnIntToString(saves.Money);

		// The shop starts hidden and inactive. Update won't run until something enables this
		// component again, which also fires OnEnable.
		NGUI_Shop.SetActive (false);
		enabled = false;
	}

	/// <summary>
	/// Counts are re-read each time the shop is enabled, and a key that was never set reads as 0.
	/// </summary>
	void OnEnable()
	{
		Item1Ammount.GetComponent<UILabel>().text = PlayerPrefs.GetInt("IAP_LoseCops").ToString();
		Item2Ammount.GetComponent<UILabel>().text = PlayerPrefs.GetInt("CasinoSpin").ToString();
		Item3Ammount.GetComponent<UILabel>().text = PlayerPrefs.GetInt("IAP_InstantCarUnlock").ToString();
		UpdateMoneyLabels ();
		// Only a stored 1 shows "Ads Disabled"; any other value, including an unset key, shows
		// "Ads Enabled".
		if(PlayerPrefs.GetInt("DisableAds") == 1)
		{
			Item4Ammount.GetComponent<UILabel>().text = "Ads Disabled";
		}
		else
		{
			Item4Ammount.GetComponent<UILabel>().text = "Ads Enabled";
		}
	}

	/// <summary>
	/// All four labels show the same saves.Money total, formatted by TurnIntToString.
	/// </summary>
	void UpdateMoneyLabels()
	{
		Item5Ammount.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
		Item6Ammount.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
		Item7Ammount.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
		Item8Ammount.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
	}

	/// <summary>
	/// Looks up the object named "Car" on each use, so it must exist in the scene. Clearing PopOpen
	/// lets TouchCameraOrbit accept drags again. When the player is not on foot, the saved CarVel
	/// is put back on the current TempCar's rigidbody before the panel hides and Update stops.
	/// </summary>
	public void CloseShop()
	{
		GameObject.Find("Car").GetComponent<MainCarScript>().ShopMenuHouseAds.SetActive(false);
		ll = GameObject.Find("MoneyLabel");
		ll.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
		saves.Pause = false;
		PlayerPrefs.SetInt("PopOpen", 0);
		if(GameObject.Find("Car").GetComponent<MainCarScript>().OnFoot == false)
		{
			GameObject _Car = GameObject.Find("Car").GetComponent<MainCarScript>().TempCar;
			_Car.rigidbody.velocity = saves.CarVel;
		}
		NGUI_Shop.SetActive (false);
		enabled = false;
	}
	
	void Update () 
	{
		// Escape closes the shop just as the Resume and Back buttons do.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			AudioSource.PlayOneShot(ClickSound);
			CloseShop();
		}

		Camera _NGUI_Camera = GameObject.Find ("UICamera").camera;

		RaycastHit hit;
		Ray ray = _NGUI_Camera.ScreenPointToRay(Input.mousePosition);

		if(Input.GetMouseButtonDown(0))        //Left mouse button pressed
		{
			// Each button check is a separate if on the hit object's name, so the first collider
			// the ray hits decides which action runs.
			if(Physics.Raycast(ray, out hit))
			{
				if(hit.transform.name == "Resume_btn")
				{
					AudioSource.PlayOneShot(ClickSound);
					CloseShop();
				}	
				
				if (hit.transform.name == "more_btn")
				{	
					AudioSource.PlayOneShot(ClickSound);
					saves.more_games_fun();
				}

				if (hit.transform.name == "BackButton")
				{	
					AudioSource.PlayOneShot(ClickSound);
					CloseShop();
				}

				if (hit.transform.name == "Shop_BuyMoneyPack_1")
				{	
					AudioSource.PlayOneShot(BuySound);
					// The pack's coin amount is stored under salecoins before the purchase starts
					// with the pack id. The money labels are then redrawn from the current
					// saves.Money.
					PlayerPrefs.SetInt("salecoins",100000);	
					Unibiller.initiatePurchase("pack_1",string.Empty);
					ll = GameObject.Find("MoneyLabel");
					ll.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
					UpdateMoneyLabels();
				}

				if (hit.transform.name == "Shop_BuyMoneyPack_2")
				{
					AudioSource.PlayOneShot(BuySound);
					PlayerPrefs.SetInt("salecoins",500000);
					Unibiller.initiatePurchase("pack_2",string.Empty);
					ll = GameObject.Find("MoneyLabel");
					ll.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
					UpdateMoneyLabels();
				}

				if (hit.transform.name == "Shop_BuyMoneyPack_3")
				{
					AudioSource.PlayOneShot(BuySound);
					PlayerPrefs.SetInt("salecoins",2000000);
					Unibiller.initiatePurchase("pack_3",string.Empty);
					ll = GameObject.Find("MoneyLabel");
					ll.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
					UpdateMoneyLabels();
				}

				if (hit.transform.name == "Shop_BuyMoneyPack_4")
				{
					AudioSource.PlayOneShot(BuySound);
					PlayerPrefs.SetInt("salecoins",5000000);
					Unibiller.initiatePurchase("pack_4",string.Empty);
					ll = GameObject.Find("MoneyLabel");
					ll.GetComponent<UILabel>().text = TurnIntToString(saves.Money);
					UpdateMoneyLabels();
				}

				// The spin, instant-unlock, lose-cops and no-ads buttons each redraw only their
				// own label from PlayerPrefs after the purchase is started.
				if (hit.transform.name == "Shop_BuySpins")
				{
					AudioSource.PlayOneShot(BuySound);
					Unibiller.initiatePurchase("pack_5",string.Empty);	
					Item2Ammount.GetComponent<UILabel>().text = PlayerPrefs.GetInt("CasinoSpin").ToString();
				}

				if (hit.transform.name == "Shop_BuyInstantUnlock")
				{
					AudioSource.PlayOneShot(BuySound);
					Unibiller.initiatePurchase("pack_6",string.Empty);	
					Item3Ammount.GetComponent<UILabel>().text = PlayerPrefs.GetInt("IAP_InstantCarUnlock").ToString();
				}

				if (hit.transform.name == "Shop_BuyLoseCops")
				{
					AudioSource.PlayOneShot(BuySound);
					Unibiller.initiatePurchase("pack_7",string.Empty);	
					Item1Ammount.GetComponent<UILabel>().text = PlayerPrefs.GetInt("IAP_LoseCops").ToString();
				}

				if (hit.transform.name == "Shop_BuyNoAds")
				{	
					AudioSource.PlayOneShot(BuySound);
					Unibiller.initiatePurchase("pack_8",string.Empty);	
					if(PlayerPrefs.GetInt("DisableAds") == 1)
					{
						Item4Ammount.GetComponent<UILabel>().text = "Ads Disabled";
					}
					else
					{
						Item4Ammount.GetComponent<UILabel>().text = "Ads Enabled";
					}
				}
				
			}
		}

	}
	
}
