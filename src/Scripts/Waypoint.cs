/*
 * Links a waypoint to the next one under the same parent, matching them by the number at the end
 * of their names and wrapping the last one around to the first child. It then turns the waypoint
 * toward that next waypoint in the horizontal plane. Start copies the per-level avoider settings
 * into the public fields.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour 
{
	public Transform next;
	public GameObject ParentGO;
	public int WaypointID;
	public Transform GO1;

	[SerializeField] private UIL UseInLevel;

	[HideInInspector] public bool ObstacleAvoider;
	[HideInInspector] public Vector3 avoider;
	
	private bool EditorGizmosVar;
	private Color Colors;
	
	private int EditorGizmosParentID = 1;

	[System.Serializable] public class UIL
	{
		public   bool ObstacleAvoider;
		public   Vector3 avoider;
		
	}
	
	void Start ()
	{
		
		ObstacleAvoider = UseInLevel.ObstacleAvoider;
		avoider = UseInLevel.avoider;
	}
	
	public void GetWaypointSettings()
	{
		int TempInt = 0;
		
		ParentGO = transform.parent.gameObject;
		
		// The number comes from the last two characters, or from the last character when those two
		// don't parse: "Route12" gives 12 and "WP7" gives 7.
		if (int.TryParse((ParentGO.name.Substring(ParentGO.name.Length-2)), out TempInt))
		{
			EditorGizmosParentID = TempInt;
		}
		else
		{
			EditorGizmosParentID = int.Parse((ParentGO.name.Substring(ParentGO.name.Length-1)));
		}
		
		if (int.TryParse((transform.name.Substring(transform.name.Length-2)), out TempInt))
		{
			WaypointID = TempInt;
		}
		else
		{
			WaypointID = int.Parse((transform.name.Substring(transform.name.Length-1)));
		}
		
		for (int i = 0; i < ParentGO.transform.childCount; i++) 
		{
			TempInt = 0;
			if (int.TryParse((ParentGO.transform.GetChild(i).name.Substring(ParentGO.transform.GetChild(i).name.Length-2)), out TempInt))
			{
				
			}
			else
			{
				TempInt = int.Parse((ParentGO.transform.GetChild(i).name.Substring(ParentGO.transform.GetChild(i).name.Length-1)));
			}
			
			// If no child is numbered WaypointID+1, next falls back to child 0, which closes the
			// loop.
			if (TempInt == WaypointID+1)
			{
				next = ParentGO.transform.GetChild(i).transform;
				break;
			}
			else
			{
				if (i == 0)
				{
					GO1 = ParentGO.transform.GetChild(i).transform;
				}
				
				if (i == ParentGO.transform.childCount-1)
				{
					next = GO1;
				}
			}
			
		}
		
		Vector3 v = next.transform.position - transform.position;
		// Setting y to 0 limits the turn to yaw only.
		v.y = 0;
		Quaternion newRotation = Quaternion.LookRotation(v);
		transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * 90);
	}
	
	public void OnDrawGizmos()
	{

	}
}
