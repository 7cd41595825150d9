using UnityEngine;

public class OpponentsWithMapEngine : OpponentsRaceEngine {

	public CollectableMap checkpointMap;

	/// <summary>
	/// Refreshes the map after each checkpoint so it shows the new target.
	/// </summary>
	public override void activateNextCheckpoint(){
		base.activateNextCheckpoint();
		checkpointMap.refreshPoints();
	}

	protected override void prepareRaceCheckpoints()
	{
		if(checkpointMap != null)
		{
			checkpointMap.collectableEngine.activateCollectableItems();
			checkpointMap.initMapPoints();
		}
		base.prepareRaceCheckpoints();
		// Called outside the null check, so checkpointMap must be assigned.
		checkpointMap.refreshPoints();
	}

}
