using UnityEngine;

/// <summary>
/// Camera that follows its target from behind and above, damping height and heading; the inside
/// view sits at the driver's spot instead. Runs in Update, after the target has moved in FixedUpdate.
/// </summary>
public class SmoothFollow : MonoBehaviour {
	
	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	public float heightDamping = 2f;
	public float rotationDamping = 3f;
	public bool insideCamera = false;
	
	public void setTarget(Transform newTarget)
	{
		target = newTarget;
	}
	
	public void switchCameraValues(float distance, float height, float rotationDamping, bool insideCamera)
	{
		this.distance = distance;
		this.height = height;
		this.rotationDamping = rotationDamping;
		this.insideCamera = insideCamera;
	}
	
	void Update()
	{
		if(target == null)
		{
			return;
		}
		if(insideCamera)
		{
			// Driver's eyes: a little above the car's centre, looking where the car looks.
			transform.position = target.position + target.TransformDirection(new Vector3(0, 0.8f + height, 0));
			transform.rotation = target.rotation;
			return;
		}
		float dt = Time.deltaTime;
		float angle = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, rotationDamping * dt);
		float y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * dt);
		Vector3 pos = target.position - Quaternion.Euler(0, angle, 0) * Vector3.forward * distance;
		pos.y = y;
		transform.position = pos;
		transform.LookAt(target);
	}
}
