/*
 * Draws editor gizmos for each child transform under this object: a sphere of radius 0.5 at its
 * position and a one-unit ray along its local forward axis, in gizmosColor.
 */
using UnityEngine;

public class DrawWaypointsInEditorScript : MonoBehaviour
{
	private Transform[] waypoints;
	public Color gizmosColor = Color.white;
	
	public DrawWaypointsInEditorScript()
	{
	}
	
	private void Awake()
	{
		waypoints = base.gameObject.GetComponentsInChildren<Transform>();
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = gizmosColor;
		// Fetched again on every gizmo pass, so children added in the editor show up; the result
		// also holds this object's own transform, which the check below skips.
		waypoints = base.gameObject.GetComponentsInChildren<Transform>();
		if (waypoints != null)
		{
			for (int i = 0; i < waypoints.Length; i++)
			{
				Transform transformWaypoint = waypoints[i];
				if (transformWaypoint != base.transform)
				{
					Vector3 direction = transformWaypoint.TransformDirection(Vector3.forward);
					Gizmos.DrawSphere(transformWaypoint.position, 0.5f);
					Gizmos.DrawRay(transformWaypoint.position, direction);
				}
			}
		}
	}
}
