using UnityEngine;

/// <summary>
/// Turret that turns toward the nearest live target within autoAimRange, rotating the tower in yaw
/// and the barrel in pitch.
/// </summary>
public class AutoAimGun : Gun
{
	public GameObject barrelVerticalMove;
	public GameObject towerHorizontalRotation;
	public float autoAimRange = 30f;
	public float aimSpeed = 2f;

	private string tagToAim = "Opponent";
	private GameObject[] toAimArray;
	private Quaternion newQuat;
	private Quaternion newVertQuat;
	
	private Vector3 dist;
	private Quaternion defRot;
	private Quaternion defVertRot;
	public bool hasVerticalAiming = true;
	
	void Start ()
	{
		initData();
		shootDelay = 1/fireRate;
		toAimArray = GameObject.FindGameObjectsWithTag(tagToAim);
		newQuat = towerHorizontalRotation.transform.rotation;
		if(barrelVerticalMove != null) newVertQuat = barrelVerticalMove.transform.rotation;
		
		defRot = towerHorizontalRotation.transform.localRotation;
		if(barrelVerticalMove != null) defVertRot = barrelVerticalMove.transform.localRotation;
	}
	
	public void setTagToAim(string ttag)
	{
		tagToAim = ttag;
		toAimArray = GameObject.FindGameObjectsWithTag(tagToAim);
	}

	protected override void fillAdditionalInfo(WeaponItem wit)
	{
		base.fillAdditionalInfo(wit);
		aimSpeed = wit.autoAimSpeed;
	}
	
	void Update ()
	{
		float dist = 0f;
		float minDist = Mathf.Infinity;
		int minDistIndx = -1;
		// A destroyed target leaves a null entry; the list is then searched again and aiming skips
		// one frame.
		for(int i=0; toAimArray != null && i<toAimArray.Length; i++)
		{
			if(toAimArray[i] != null)
			{
				EnergyObject energyObj = toAimArray[i].GetComponent<EnergyObject>();
				// Objects without EnergyObject are always aimable.
				if(energyObj == null || (energyObj != null && !energyObj.isDestroyed()))
				{
					dist = Vector3.Distance(toAimArray[i].transform.position, shootOrigin.position);
					if(dist < autoAimRange && dist < minDist)
					{
						minDist = dist;
						minDistIndx = i;
					}
				}		
			} else {
				toAimArray = GameObject.FindGameObjectsWithTag(tagToAim);
				return;
			}
		}
		if(minDistIndx != -1)
		{
			// LookAt is used only to get the wanted angle; the old rotation is restored so the
			// turn can be eased by Slerp.
			Quaternion old = towerHorizontalRotation.transform.rotation;			
			towerHorizontalRotation.transform.LookAt(toAimArray[minDistIndx].transform.position);
			// Keeps only yaw for the tower.
			towerHorizontalRotation.transform.localEulerAngles = new Vector3(0f,towerHorizontalRotation.transform.localEulerAngles.y, 0f);
			newQuat = towerHorizontalRotation.transform.localRotation;
			towerHorizontalRotation.transform.rotation = old;
			
			if(barrelVerticalMove != null && hasVerticalAiming)
			{
				
				old = barrelVerticalMove.transform.rotation;
				barrelVerticalMove.transform.LookAt(toAimArray[minDistIndx].transform.position);
				// Keeps only pitch for the barrel.
				barrelVerticalMove.transform.localEulerAngles = new Vector3(barrelVerticalMove.transform.localEulerAngles.x, 0, 0f);
				newVertQuat = barrelVerticalMove.transform.localRotation;
				barrelVerticalMove.transform.rotation = old;
			}
			
		} else {
			// With no target the turret returns to its local rest pose, not to defRot.
			newQuat = Quaternion.identity;
			newVertQuat = Quaternion.identity;
		}
		
		towerHorizontalRotation.transform.localRotation = Quaternion.Slerp(towerHorizontalRotation.transform.localRotation, newQuat, Time.deltaTime*aimSpeed);
        if (barrelVerticalMove != null && hasVerticalAiming)
        {
            barrelVerticalMove.transform.localRotation = Quaternion.Slerp(barrelVerticalMove.transform.localRotation, newVertQuat, Time.deltaTime * aimSpeed);
        }
	}

    protected override Vector3 getShootDirection()
    {
        // This gun fires along -forward of the reference, the base gun along -right.
        return -weaponTransformReference.forward;
    }
}
