using UnityEngine;

public class GameSettings : MonoBehaviour
{
	public bool Traffic;
	public bool MakeSpotsVisible;
	public bool HasLevelObjects;
	public int StartAtSpot = 1;
	public bool StartAsCharacter;
	public bool ChangeFieldOfViewSwitch;
	public bool ChangeViewWhenGearSwitch;

	// One entry per level: the vehicle of each parking stage (1 car, 2 truck, 3 forklift, 4 on foot)
	public StartVehicles[] StartAsVehicle;

	[System.Serializable] public class StartVehicles
	{
		public int[] v;
	}
}
