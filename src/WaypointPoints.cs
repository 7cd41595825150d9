/*
 * Lists alternative waypoint objects, which DrawWaypointsGizmos marks with spheres.
 */
using UnityEngine;

public class WaypointPoints : MonoBehaviour {
	public GameObject[] alternativeWaypoints;
	
}
