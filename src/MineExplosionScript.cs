/*
 * A trigger mine that arms 0.3 seconds after Start and explodes once when a collider on layer 8
 * enters. Exploding spawns the prefab as a child at the mine's position, disables the animator and
 * renderers, destroys mineObject after two seconds, and passes strength, force and audio to the
 * nearest GenericCar found up the hit object's hierarchy.
 */
using UnityEngine;
using System.Collections;

public class MineExplosionScript : MonoBehaviour {

    private bool mineActive;

	public GameObject explosionPrefab;

	public float explosionForce;
    public float mineStrength = 30;

	public Renderer[] mineRenderers;

	public GameObject mineObject;

    public MineAnimator animator;

	// Use this for initialization
	void Start () {
        mineActive = false;

        StartCoroutine (activateMine (0.3f));
	}

    private IEnumerator activateMine(float delay) {
        yield return new WaitForSeconds(delay);
        mineActive = true;
    }
	
	void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 8)
        {
            if (mineActive)
            {
                Debug.Log ("Collided with car..");
                // Cleared before exploding so later trigger contacts do nothing while mineObject
                // waits to be destroyed.
                mineActive = false;
                handleExplosion(other.gameObject);
            }
        }
	}

    protected void handleExplosion(GameObject hitObject)
    {
        GameObject explosion = (GameObject)GameObject.Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        explosion.transform.parent = transform;
        explosion.transform.localPosition = Vector3.zero;

        animator.enabled = false;
        foreach (Renderer r in mineRenderers)
        {
            r.enabled = false;
        }

        Destroy(mineObject, 2);

        GenericCar car = getCarInParent(hitObject.transform);
        if (car != null)
        {
            // With the default strength of 30, the force argument is 300000.
            car.handleMineCollided(mineStrength,mineStrength*10000,audio);
        }
    }

    private GenericCar getCarInParent(Transform tr)
    {
        // Checks the hit transform itself first, then each ancestor in turn, returning null past
        // the root.
        while (tr != null)
        {
            if (tr.GetComponent<GenericCar>() != null)
            {
                return tr.GetComponent<GenericCar>();
            }
            tr = tr.parent;
        }
        return null;
    }

}
