/*
 * Reverses GO's idle animation each time an object named Car1Prefab collides.
 */
using UnityEngine;

public class GateBarrierScript : MonoBehaviour {

	public GameObject GO;

	void Update () {
	
	}

	void OnCollisionEnter(Collision Other){
		if (Other.gameObject.name == "Car1Prefab") {
			// Multiplying by -1 toggles direction, so repeated hits alternate it.
			GO.animation ["idle"].speed *= -1;
		}
	}
}
