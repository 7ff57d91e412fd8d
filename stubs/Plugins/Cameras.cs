// Stand-in for Unity's Standard Assets camera scripts (AutoCam, ProtectCameraFromWallClip): plain followers.
using System.Linq;
using UnityEngine;

public class AutoCam : MonoBehaviour
{
	public Transform target;

	public void SetTarget(Transform newTransform)
	{
		target = newTransform;
	}

	void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.position;
		}
	}
}

public class ProtectCameraFromWallClip : MonoBehaviour
{
	public float originalDist = 7;

	// Keeps the camera originalDist behind its pivot.
	void LateUpdate()
	{
		Camera cam = GetComponentsInChildren<Camera>().FirstOrDefault();
		if (cam != null)
		{
			cam.transform.localPosition = new Vector3(0, 0, -originalDist);
		}
	}
}
