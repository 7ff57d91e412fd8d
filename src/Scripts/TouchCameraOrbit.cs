/*
 * Orbits the object it sits on from one-finger touch drags. A horizontal drag turns it around
 * world up and a vertical drag tilts it about its own x axis, with each frame's drag clamped to
 * MaxSMoveSpeed. In the CustomizeMenu scene, drags work anywhere except two bottom-corner button
 * areas. Elsewhere they need the car not on foot, no popup open, and a touch inside the central
 * screen region. Pitch is then held within 20–88 degrees in play and 10–80 degrees in the
 * customize menu.
 */
using UnityEngine;

public class TouchCameraOrbit : MonoBehaviour {

	private float h;
	private float v;
	private Vector3 delta = Vector3.zero;
	private Vector3 lastPos = Vector3.zero;
	public bool InCustomizeMenu;

	public float horozontalSpeed = 1.0f;
	public float verticalSpeed = 1.0f;

	public int MaxSMoveSpeed = 4;


	void Start()
	{

	   if(Application.loadedLevelName == "CustomizeMenu")
	   {
		   InCustomizeMenu = true;
	   }
	}

	void Update()
	{
		// && binds tighter than ||, so this passes when ActivateFlashBack and PopOpen are both 0
		// or both 1, and the pitch limits below run in either case.
		if(PlayerPrefs.GetInt("ActivateFlashBack") == 0 && PlayerPrefs.GetInt("PopOpen") == 0 || PlayerPrefs.GetInt("ActivateFlashBack") == 1 && PlayerPrefs.GetInt("PopOpen") == 1)
		{
			if (Input.touchCount == 1)
			{
				Touch touch = Input.GetTouch(0);
				if(!InCustomizeMenu)
				{
					if(GameObject.Find("Car").GetComponent<MainCarScript>().OnFoot == false)
					{
						// Central region: on a 1000×600 screen, x must lie between about 285.7 and
						// 714.3 and y between 200 and 450. This check reads Input.mousePosition,
						// not the touch position.
						if(Input.mousePosition.x > Screen.width / 3.5f)
						{
							if(Input.mousePosition.x < Screen.width - Screen.width / 3.5f)
							{
								if(Input.mousePosition.y > Screen.height / 3)
								{
									if(Input.mousePosition.y < Screen.height - Screen.height / 4)
									{
										if(PlayerPrefs.GetInt("PopOpen") == 0)
										{
											if(touch.phase == TouchPhase.Moved)
											{
												// Each axis is clamped separately: with the default
												// of 4, a drag of (10, -2) becomes (4, -2).
												delta = touch.deltaPosition;
												if (delta.y > MaxSMoveSpeed)
												{
													delta.y = MaxSMoveSpeed;
												}
												if (delta.y < -MaxSMoveSpeed)
												{
													delta.y = -MaxSMoveSpeed;
												}
												if (delta.x > MaxSMoveSpeed)
												{
													delta.x = MaxSMoveSpeed;
												}
												if (delta.x < -MaxSMoveSpeed)
												{
													delta.x = -MaxSMoveSpeed;
												}
												h = horozontalSpeed * delta.x;
												v = verticalSpeed * delta.y;
												transform.Rotate(-v, 0, 0, Space.Self);
												transform.Rotate(0, h, 0,  Space.World);
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					bool OverButtons = false;
					// The area left of 25% width and below 40% height, and the area right of 70%
					// width and below about 28.6% height, are treated as buttons and ignore drags.
					if(touch.position.x < Screen.width / 4)
					{
						if(touch.position.y < Screen.height / 2.5f)
						{
							OverButtons = true;
						}
					}
					if(touch.position.x > (Screen.width / 4)*2.8f)
					{
						if(touch.position.y < Screen.height / 3.5f)
						{
							OverButtons = true;
						}
					}


					if(!OverButtons && touch.phase == TouchPhase.Moved)
					{
						delta = touch.deltaPosition;
						if (delta.y > MaxSMoveSpeed)
						{
							delta.y = MaxSMoveSpeed;
						}
						if (delta.y < -MaxSMoveSpeed)
						{
							delta.y = -MaxSMoveSpeed;
						}
						if (delta.x > MaxSMoveSpeed)
						{
							delta.x = MaxSMoveSpeed;
						}
						if (delta.x < -MaxSMoveSpeed)
						{
							delta.x = -MaxSMoveSpeed;
						}
						h = horozontalSpeed * delta.x;
						v = verticalSpeed * delta.y;
						transform.Rotate(-v, 0, 0, Space.Self);
						transform.Rotate(0, h, 0,  Space.World);
					}
				}
			}

			if (!InCustomizeMenu)
			{
				// eulerAngles.x reads from 0 to 360, so a tilt above the horizon, such as 350, is
				// greater than 88 and gets set to 88. Rewriting the angles also sets z to 0.
				if(transform.rotation.eulerAngles.x < 20)
				{
					transform.eulerAngles = new Vector3(20, transform.rotation.eulerAngles.y, 0);
				}
				
				if(transform.rotation.eulerAngles.x > 88)
				{
					transform.eulerAngles = new Vector3(88, transform.rotation.eulerAngles.y, 0);
				}
			}
			else
			{
				if(transform.rotation.eulerAngles.x < 10)
				{
					transform.eulerAngles = new Vector3(10, transform.rotation.eulerAngles.y, 0);
				}
				
				if(transform.rotation.eulerAngles.x > 80)
				{
					transform.eulerAngles = new Vector3(80, transform.rotation.eulerAngles.y, 0);
				}

			}
		}
	}

}
