/*
 * Keeps a CollectableMap in step with the race checkpoints. Map points are set up before the base
 * prepares the checkpoints and refreshed afterwards, and again after each checkpoint activation.
 */
using UnityEngine;

public class OpponentsWithMapEngine : OpponentsRaceEngine {

	public CollectableMap checkpointMap;

	public override void activateNextCheckpoint(){
		base.activateNextCheckpoint();
		if(checkpointMap != null)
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
		if(checkpointMap != null)
			checkpointMap.refreshPoints();
	}

}
