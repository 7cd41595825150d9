/*
 * Turret gun that turns toward the nearest live target with a given tag and fires along its own
 * forward axis. Each frame Update picks the closest tagged object within autoAimRange. It gives
 * the tower a yaw-only goal and the barrel a pitch-only goal, and eases both toward them with
 * Slerp. With no target, both ease back to the identity local rotation. Shooting is inherited from
 * Gun, which uses shootOrigin and the overridden direction.
 */
using UnityEngine;

public class AutoAimGun : Gun
{
	public GameObject barrelVerticalMove;
	public GameObject towerHorizontalRotation;
	public float autoAimRange = 30f;
	public float aimSpeed = 2f;

	private string tagToAim = "Opponent";
	private GameObject[] aimTargets;
	private Quaternion targetTowerRotation;
	private Quaternion targetBarrelRotation;
	
	private Vector3 dist;
	private Quaternion defRot;
	private Quaternion defVertRot;
	public bool hasVerticalAiming = true;
	
	/// <summary>
	/// Repeats the base setup so that a fireRate taken from a parent WeaponItem is in place before
	/// shootDelay is derived from it.
	/// </summary>
	void Start ()
	{
		initData();
		shootDelay = 1/fireRate;
		aimTargets = GameObject.FindGameObjectsWithTag(tagToAim);
		targetTowerRotation = towerHorizontalRotation.transform.rotation;
		if(barrelVerticalMove != null) targetBarrelRotation = barrelVerticalMove.transform.rotation;
		
		defRot = towerHorizontalRotation.transform.localRotation;
		if(barrelVerticalMove != null) defVertRot = barrelVerticalMove.transform.localRotation;
	}
	
	public void setTagToAim(string aimTag)
	{
		tagToAim = aimTag;
		aimTargets = GameObject.FindGameObjectsWithTag(tagToAim);
	}

	protected override void fillAdditionalInfo(WeaponItem wit)
	{
		base.fillAdditionalInfo(wit);
		aimSpeed = wit.autoAimSpeed;
	}
	
	void Update ()
	{
		float distance = 0f;
		float minDist = Mathf.Infinity;
		int nearestIndex = -1;
		for(int i=0; aimTargets != null && i<aimTargets.Length; i++)
		{
			if(aimTargets[i] != null)
			{
				EnergyObject energyObj = aimTargets[i].GetComponent<EnergyObject>();
				// Objects without an EnergyObject always count as alive, and destroyed ones are
				// skipped.
				if(energyObj == null || (energyObj != null && !energyObj.isDestroyed()))
				{
					distance = Vector3.Distance(aimTargets[i].transform.position, shootOrigin.position);
					if(distance < autoAimRange && distance < minDist)
					{
						minDist = distance;
						nearestIndex = i;
					}
				}		
			} else {
				// A destroyed target leaves a null entry, so the list is rebuilt and aiming is
				// skipped for this frame.
				aimTargets = GameObject.FindGameObjectsWithTag(tagToAim);
				return;
			}
		}
		if(nearestIndex != -1)
		{
			// LookAt is used only to compute the goal: the local yaw is kept and stored, and the
			// world rotation is put back, so the visible turn comes from the Slerp below.
			Quaternion savedRotation = towerHorizontalRotation.transform.rotation;			
			towerHorizontalRotation.transform.LookAt(aimTargets[nearestIndex].transform.position);
			towerHorizontalRotation.transform.localEulerAngles = new Vector3(0f,towerHorizontalRotation.transform.localEulerAngles.y, 0f);
			targetTowerRotation = towerHorizontalRotation.transform.localRotation;
			towerHorizontalRotation.transform.rotation = savedRotation;
			
			if(barrelVerticalMove != null && hasVerticalAiming)
			{
				
				savedRotation = barrelVerticalMove.transform.rotation;
				barrelVerticalMove.transform.LookAt(aimTargets[nearestIndex].transform.position);
				barrelVerticalMove.transform.localEulerAngles = new Vector3(barrelVerticalMove.transform.localEulerAngles.x, 0, 0f);
				targetBarrelRotation = barrelVerticalMove.transform.localRotation;
				barrelVerticalMove.transform.rotation = savedRotation;
			}
			
		} else {
			targetTowerRotation = Quaternion.identity;
			targetBarrelRotation = Quaternion.identity;
		}
		
		// t = deltaTime*aimSpeed closes a fixed fraction of the remaining angle each frame. At 60
		// fps with aimSpeed 2 that is about 3.3%, so the turn slows as it nears the goal.
		towerHorizontalRotation.transform.localRotation = Quaternion.Slerp(towerHorizontalRotation.transform.localRotation, targetTowerRotation, Time.deltaTime*aimSpeed);
        if (barrelVerticalMove != null && hasVerticalAiming)
        {
            barrelVerticalMove.transform.localRotation = Quaternion.Slerp(barrelVerticalMove.transform.localRotation, targetBarrelRotation, Time.deltaTime * aimSpeed);
        }
	}

    protected override Vector3 getShootDirection()
    {
        return -weaponTransformReference.forward;
    }
}
