/*
 * Holds an active flag, true at start, that the derived checkpoint and finish triggers switch and
 * read.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
	protected bool active = true;
	
	public Collectable()
	{
		
	}
	
	public virtual void disableCollectable() {
		this.active = false;
	}
	
	public virtual void activateCollectable() {
		this.active = true;
	}
	
	public bool isObjectActive() {
		return active;
	}

}
