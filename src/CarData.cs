/*
 * Holds a car's base speed and steering angle with engine and wheel parts.
 */
using UnityEngine;

public class CarData : MonoBehaviour {
	private float basicTopSpeed;
	private float wheelBasicMaxAngle;
	private EngineItem engine;
	private WheelItem wheels;
	
}
