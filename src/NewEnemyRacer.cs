/*
 * Component with no behaviour beyond its empty constructor.
 */
using UnityEngine;

public class NewEnemyRacer : MonoBehaviour {
	
	public NewEnemyRacer () {
	}
	
	
}
