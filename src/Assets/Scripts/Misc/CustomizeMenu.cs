using UnityEngine;

public class CustomizeMenu : MonoBehaviour
{
}
