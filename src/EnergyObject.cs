/*
 * Tracks a health value and runs one handler each time it falls to or below a threshold; the last
 * handler marks the object destroyed.
 */
using UnityEngine;

public class EnergyObject : MonoBehaviour {

	public float initialEnergy = 100f;
	
	protected float currentEnergy;
	
	/// <summary>
	/// These are fractions of initialEnergy that initEnergy scales in place; with 100 they become
	/// 75, 30 and 0.
	/// </summary>
	protected float[] energiesDemageLevels = {0.75f, 0.3f, 0f};
	
	protected int currentEnergyLevel = 0;
	protected ActionClickHandler[] energyLevelHandlers;
	
	protected virtual void initEnergy()
	{
			currentEnergy = initialEnergy;
			for(int i=0; i<energiesDemageLevels.Length; i++)
			{
				energiesDemageLevels[i] = energiesDemageLevels[i]*currentEnergy;
			}	
		initEnergyChangeHandlers();
		destroyed = false;
		Debug.Log("ENERGY INITED");
	}
	
	protected bool destroyed = false;
	public bool isDestroyed()
	{
		return destroyed;
	}
	
	protected virtual void onNothing()
	{
	}
	
	protected virtual void onDestroy()
	{
		destroyed = true;
	}
	
	protected virtual void initEnergyChangeHandlers()
	{
		// One handler per threshold: the first two do nothing by default and the last calls
		// onDestroy, and subclasses can override either.
		energyLevelHandlers = new ActionClickHandler[3];
		for(int i=0; i<energyLevelHandlers.Length-1; i++)
		{
			energyLevelHandlers[i] = new ActionClickHandler(onNothing);
		}
		energyLevelHandlers[energyLevelHandlers.Length-1] = new ActionClickHandler(onDestroy);
	}

    public virtual void decreaseEnergy(float amount)
    {
        currentEnergy -= amount;

        // One hit can cross several thresholds. From 100, a hit of 80 leaves 20, which runs
        // handlers 0 and 1 in order and then stops at level 2 until energy reaches 0.
        while (currentEnergyLevel < energiesDemageLevels.Length && currentEnergy <= energiesDemageLevels[currentEnergyLevel])
        {
            Debug.Log("Level: " + currentEnergyLevel);
            if (currentEnergyLevel < energyLevelHandlers.Length && energyLevelHandlers[currentEnergyLevel] != null)
            {
                energyLevelHandlers[currentEnergyLevel].Invoke();
            }

            if (currentEnergy < 0)
                currentEnergy = 0;

            currentEnergyLevel++;
        }
    }
	
	public float getCurrentEnergy()
	{
		return currentEnergy;
	}
	
}
