/*
 * Makes sure an object named GameManager exists when this object wakes: it instantiates
 * prefabGameManager only if the lookup by name finds nothing, then caches its GameManagerScript.
 */
using UnityEngine;

public class GameManagerInstantiate : MonoBehaviour
{
	public Transform prefabGameManager;
	private GameManagerScript gameManager;

	public GameManagerInstantiate()
	{
	}

	private void Awake()
	{
		initiateGameManager();
	}

	private void initiateGameManager()
	{
		if (GameObject.Find("GameManager") == null)
		{
			Transform managerInstance = (Transform)Instantiate(prefabGameManager);
			// The rename lets later Find calls by this name locate the instance.
			managerInstance.name = "GameManager";
		}
		
		gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
	}
}
