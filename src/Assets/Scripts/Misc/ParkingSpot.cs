using UnityEngine;

public class ParkingSpot : MonoBehaviour
{
	public Save_score saves;
	public GameObject[] CoinArray;
	public int StarsFound;
	public bool OnTrailer;
	public bool InsideTrailer;

	MainCarScript MCS;

	void Start()
	{
		FindScene();
	}

	void FindScene()
	{
		if (MCS == null)
		{
			MCS = GameObject.Find("Car").GetComponent<MainCarScript>();
		}
		if (saves == null)
		{
			saves = MCS.saves;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (!enabled)
		{
			return; // only the driven vehicle collects and parks
		}
		FindScene();

		if (other.gameObject.tag == "Coin")
		{
			if (saves.TotalStars == 0)
			{
				saves.TotalStars = GameObject.FindGameObjectsWithTag("Coin").Length; // a level that starts on foot: all its stars are still out
			}
			saves.StarsCollected++;
			other.gameObject.SetActive(false);
			int total = (CoinArray != null && CoinArray.Length > 0) ? CoinArray.Length : saves.TotalStars;
			GameObject.Find("CollectedStarsLabel").GetComponent<UILabel>().text = saves.StarsCollected + "/" + total;
		}

		if ((other.name == "HIT1" || other.name == "HIT2") && !saves.level_comp)
		{
			Transform spot = other.transform.parent;
			if (spot != null && spot.name == SpotName(MCS.TimesParked + 1))
			{
				Park();
			}
		}

		if (other.name == "TrailerInside")
		{
			InsideTrailer = true;
			OnTrailer = true;
		}
		else if (IsPartOfTrailer(other.transform))
		{
			OnTrailer = true;
		}
	}

	// Driving onto anything that is not the trailer means the car is off it
	void OnCollisionEnter(Collision other)
	{
		if (!enabled)
		{
			return;
		}
		OnTrailer = IsPartOfTrailer(other.gameObject.transform);
		if (!OnTrailer)
		{
			InsideTrailer = false;
		}
	}

	bool IsPartOfTrailer(Transform t)
	{
		while (t != null)
		{
			if (t.name == "Trailer_1")
			{
				return true;
			}
			t = t.parent;
		}
		return false;
	}

	string SpotName(int num)
	{
		return "parking_spot_" + saves.current_lvl + "_" + num;
	}

	void Park()
	{
		MCS.TimesParked++;

		bool HasNextSpot = false;
		foreach (GameObject spot in MCS.ParkingSpotArray)
		{
			if (spot.name == SpotName(MCS.TimesParked + 1))
			{
				HasNextSpot = true;
			}
		}

		if (HasNextSpot)
		{
			MCS.HideParkingSpots();
			MCS.ShowParkingSpot();
		}
		else
		{
			// The level's last spot: stop the car, the HUD runs the finish
			GetComponent<CarController>().ProcessWheels(0f);
			saves.level_comp = true;
		}
	}
}
