/*
 * Start and Update are empty, so this component does nothing.
 */
using UnityEngine;

public class VascoScript1 : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
