/*
 * In the editor, draws a sphere at each alternative waypoint listed by any WaypointPoints on this
 * object or its children, sized by that point's Waypoint radius.
 */
using UnityEngine;

public class DrawWaypointsGizmos : MonoBehaviour {
	
	public Transform[] waypointsArrays;

	void OnDrawGizmos() {
		waypointsArrays = gameObject.GetComponentsInChildren<Transform>();
		
		foreach(Transform child in waypointsArrays)
		{
			WaypointPoints waypointPoint = child.gameObject.GetComponent<WaypointPoints>();
			if (waypointPoint!=null && waypointPoint.alternativeWaypoints!=null) {
				foreach (GameObject point in waypointPoint.alternativeWaypoints) {
					Waypoint waypoint = point.GetComponent<Waypoint>();
					// Points with no Waypoint component are drawn with a radius of 1.
					float radius = (waypoint!=null) ? waypoint.radius : 1f;
					Gizmos.DrawSphere(point.transform.position, radius);
				}
			}
		}
	}
}
