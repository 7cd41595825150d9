using UnityEngine;

/// <summary>
/// Keeps a shadow at a fixed height above its parent, facing down and turned with the parent's
/// forward.
/// </summary>
public class BlobShadowController : MonoBehaviour {
    public float shadowHeight = 8.246965F;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        transform.position = transform.parent.position + Vector3.up * shadowHeight;
        transform.rotation = Quaternion.LookRotation(-Vector3.up, transform.parent.forward);
	}
}
