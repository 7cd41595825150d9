using UnityEngine;

/// <summary>
/// The shot particles of a gun: its particle emitters emit while the gun shoots.
/// </summary>
public class GunParticles : MonoBehaviour {
	
	public void ChangeState(bool on)
	{
		foreach(ParticleEmitter emitter in gameObject.GetComponentsInChildren<ParticleEmitter>())
		{
			emitter.emit = on;
		}
	}
}
