/*
 * Holds two public boolean flags, set in the inspector; nothing else.
 */
using UnityEngine;

public class MenuSettings : MonoBehaviour
{
	public bool RandomLevels;
	public bool ChooseLevelInGame;
}
