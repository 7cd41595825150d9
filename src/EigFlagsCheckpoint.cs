using UnityEngine;

/// <summary>
/// Checkpoint with a second sign, topSign2, that takes the same active or inactive material as the
/// first.
/// </summary>
public class EigFlagsCheckpoint : EigCheckpoint
{
	public GameObject topSign2;
	
	public EigFlagsCheckpoint()
	{
		
	}
	
	
	public override void deactivateCheckpoint() {
		base.deactivateCheckpoint();
		topSign2.renderer.material = notActiveStateMaterial;
	}
	
	public override void activateCheckpoint() {
		base.activateCheckpoint();
		topSign2.renderer.material = activeStateMaterial;
	}	
	
}
