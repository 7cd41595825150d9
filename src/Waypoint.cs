/*
 * Per-point data: a radius, default 1, and topAllowedThrottle, default -1.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {
	public float radius = 1f;
	public float topAllowedThrottle = -1;
}
