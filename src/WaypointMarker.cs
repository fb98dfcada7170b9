/*
 * Draws an editor gizmo line from this waypoint to nextWaypoint, grey normally and yellow when
 * selected, and nothing when nextWaypoint is unset.
 */
using UnityEngine;

public class WaypointMarker : MonoBehaviour
{
	public GameObject nextWaypoint;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	void OnDrawGizmos()
	{
		if(nextWaypoint != null)
		{
			Gizmos.color = Color.grey;
			Gizmos.DrawLine (transform.position, nextWaypoint.transform.position);
		}
	}

	void OnDrawGizmosSelected()
	{
		if(nextWaypoint != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine (transform.position, nextWaypoint.transform.position);
		}
	}
}
