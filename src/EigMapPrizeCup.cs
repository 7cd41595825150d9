using UnityEngine;

/// <summary>
/// Cup model on a map location that is hidden until a prize material is set.
/// </summary>
public class EigMapPrizeCup : MonoBehaviour {
	
	public Material goldPrizeMaterial;
	public Material silverPrizeMaterial;
	public Material bronzePrizeMaterial;
	
	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Each show method sets the material before enabling the renderer, so the cup never appears
	/// with the previous material.
	/// </summary>
	void showPrizeCup() {
		renderer.enabled = true;
	}
	
	public void hidePrizeCup() {
		renderer.enabled = false;
	}
	
	public void showGoldPrize() {
		renderer.material = goldPrizeMaterial;
		showPrizeCup();
	}
	
	public void showSilverPrize() {
		renderer.material = silverPrizeMaterial;
		showPrizeCup();
	}
	
	public void showBronzePrize() {
		renderer.material = bronzePrizeMaterial;
		showPrizeCup();
	}	
}
