using UnityEngine;

/// <summary>
/// On-screen analog stick; position holds its deflection, each axis from -1 to 1.
/// </summary>
public class Joystick : MonoBehaviour {
	
	public Vector2 position;
}
