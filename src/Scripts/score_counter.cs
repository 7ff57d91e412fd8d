/*
 * Counts AmmountOfSecondsForCountDown down by whole seconds while running, carrying fractions in
 * Timer; at zero it stops and sends the car to jail, or out of jail if already there. SetupTimer
 * resets only the fraction, not the count.
 */
using UnityEngine;

public class score_counter : MonoBehaviour
{
	public int AmmountOfSecondsForCountDown = 300;

	bool Running;
	float Timer;

	public void SetupTimer()
	{
		Timer = 0f;
		Running = true;
	}

	public void StopTimer()
	{
		Running = false;
	}

	void Update()
	{
		if (!Running)
		{
			return;
		}

		Timer += Time.deltaTime;
		while (Timer >= 1f && AmmountOfSecondsForCountDown > 0)
		{
			Timer -= 1f;
			AmmountOfSecondsForCountDown--;
		}

		if (AmmountOfSecondsForCountDown <= 0)
		{
			Running = false;
			MainCarScript MCS = GameObject.Find("Car").GetComponent<MainCarScript>();
			if (MCS.InJail)
			{
				MCS.FinishedJail();
			}
			else
			{
				MCS.GoToJail();
			}
		}
	}
}
