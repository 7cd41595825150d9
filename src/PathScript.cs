using UnityEngine;
using System.Collections;

// Path from obstacle course
public class PathScript : MonoBehaviour {
    // Waypoint container shoult have all waypoints as children in hierarchy
    public GameObject waypointContainer;

    /// <summary>
    /// Waypoints in GetComponentsInChildren order, which includes nested children, with the
    /// container itself excluded.
    /// </summary>
    private ArrayList waypoints = new ArrayList();

    // All rotation, basicallay, will be done towards the target waypoint
    public float rotationSpeed = 3f;

    // Moving speed
    public float moveSpeed = 1f;

    private Vector3 currentPosition = Vector3.zero;
    private Quaternion currentRotation = Quaternion.identity;

    private Transform currentBeginWaypoint;
    private Transform currentEndWaypoint;

    public bool takeRotationFromTransforms = false;

    private float step;

    // Index of waypoint to which we are going
    private int currentDestPointIndex = 0;

    // Current distance/length of the current path part for which we are moving 
    // From origin to target
    private float startCurrentPartLength = 0f;
    /// <summary>
    /// startCurrentPartLength is the distance travelled along the current segment, and
    /// currentDistance is that segment's length.
    /// </summary>
    private float currentDistance = 0f;

    private Vector3 newPos;
    private Quaternion newRot;
    
    
    /// <summary>
    /// Only enables movement. Start has already placed the object at the first waypoint.
    /// </summary>
    public void startCamera() {
		canMove = true;
	}

    // Use this for initialization
    void Start () {
		// Init waypoints - we will remember them as transforms
        InitWaypointsAndStartRotPos();

        // step is still 0 here, so this puts the object on the first waypoint, facing the second.
        UpdatePositionAndRotation(out newPos, out newRot, step);

        transform.position = newPos;
        transform.rotation = newRot;
	}
	
	private bool canMove = false;
	
	// Update is called once per frame
	void Update () {
		if (canMove) {
       	 	step = moveSpeed * Time.deltaTime;
        	// Once the path reports its end, movement stops until startCamera is called again.
        	canMove = UpdatePositionAndRotation(out newPos, out newRot, step);

        	transform.position = newPos;
        	transform.rotation = newRot;
		}
	}

    public void InitWaypointsAndStartRotPos() {
        InitWaypoints();
        // Loads segment 0 to 1. Needs at least two waypoints, otherwise currentBeginWaypoint stays
        // null.
        SetNextWaypoint();

        currentPosition = currentBeginWaypoint.position;
        if (takeRotationFromTransforms) {
            transform.rotation = currentBeginWaypoint.rotation;
        }
        SetCurrentRotation();
    }

    public Vector3 GetCurrentPosition() {
        return currentPosition;
    }

    public Quaternion GetCurrentRotation() {
        return currentRotation;
    }

    /// <summary>
    /// Moves the transform to compute a look rotation, then restores its position and rotation so
    /// the object does not jump.
    /// </summary>
    public void SetCurrentRotation() {
        Quaternion rot = transform.rotation;
        Vector3 pos = transform.position;

        transform.position = currentPosition;
        if (!takeRotationFromTransforms) {
            transform.LookAt(currentEndWaypoint.position);
        } else {
            transform.rotation = currentEndWaypoint.rotation;
        }
        
        currentRotation = transform.rotation;

        transform.position = pos;
        transform.rotation = rot;
    }

    // Returns false when the path ends
    public bool UpdatePositionAndRotation(out Vector3 calculatedPos, out Quaternion calculatedRot, float stepLength) {
        calculatedPos = currentPosition;
        calculatedRot = currentRotation;

		
		
        // Overshoot carries into the next segment. For example, with a segment of 2, travelled 1.8
        // and a step of 0.5, the total is 2.3, so the next segment starts at 0.3. Only one segment
        // is advanced per call, and Vector3.Lerp clamps t above 1.
        if ((startCurrentPartLength += stepLength) >= currentDistance) {
			Debug.Log("Setting next point");
            startCurrentPartLength -= currentDistance;
            if (!SetNextWaypoint()) {
                // Last point of the patth

                // For safety
                startCurrentPartLength = currentDistance;
                // The last step ends on the last waypoint.
                currentPosition = calculatedPos = currentEndWaypoint.position;

                return false;
            }
        }
        float t = startCurrentPartLength / currentDistance;
        currentPosition = Vector3.Lerp(currentBeginWaypoint.position, currentEndWaypoint.position, t);

        Quaternion rot = transform.rotation;
        Vector3 pos = transform.position;

        // Setting rotation near currentPosition
        transform.position = currentPosition;
        
        if (!takeRotationFromTransforms) {
            transform.LookAt(currentEndWaypoint.position);
        } else {
            // Use rotaion from waypoint, not target pos
            transform.rotation = currentEndWaypoint.rotation;
        }
        
        // Eases towards the target instead of snapping. With rotationSpeed 3 at 60 fps it covers
        // about 5% of the remaining angle each frame.
        currentRotation = Quaternion.Lerp(currentRotation, transform.rotation, Time.deltaTime * rotationSpeed); 

        transform.position = pos;
        transform.rotation = rot;

        calculatedPos = currentPosition;
        calculatedRot = currentRotation;
        return true;
    }

    public void RestartPath() {
        // Rewinds to the first segment. canMove is left as it is, so startCamera is needed again
        // after the path has ended.
        currentDestPointIndex = 0;
        startCurrentPartLength = 0f;
        currentDistance = 0f;
        SetNextWaypoint();

        currentPosition = currentBeginWaypoint.position;
        SetCurrentRotation();
    }

    // Helpers
    private void InitWaypoints() {
        if (waypointContainer == null) {
            return;
        }
        Transform[] children = waypointContainer.GetComponentsInChildren<Transform>();
        foreach (Transform child in children) {
            if (child != waypointContainer.transform) {
                waypoints.Add(child);
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing when no further waypoint exists, and always does so with
    /// fewer than two waypoints.
    /// </summary>
    public  bool  SetNextWaypoint() {
        if (currentDestPointIndex < waypoints.Count - 1) {
            currentBeginWaypoint = (Transform)waypoints[currentDestPointIndex];
            ++currentDestPointIndex;
            currentEndWaypoint = (Transform)waypoints[currentDestPointIndex];
            currentDistance = Vector3.Distance(currentBeginWaypoint.position, currentEndWaypoint.position);
            return true;
        }
        
        return  false;
 	}
}
