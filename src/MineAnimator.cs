/*
 * Shows the mesh renderers one at a time, moving to the next every changeRate seconds, so they
 * work as animation frames. With fewer than two renderers nothing is changed.
 */
using UnityEngine;

public class MineAnimator : MonoBehaviour {
	private int currentVisibleObjectIndex;
	public MeshRenderer[] minesRenderers;
	public float changeRate = 0.5f;
	
	void Start () {
		if (minesRenderers.Length > 1) {
			hideAllRenderers();
			minesRenderers[0].enabled = true;
			currentVisibleObjectIndex = 0;
			
			InvokeRepeating("changeRenderers", 0, changeRate);
		}
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the current renderer, then advances and wraps to 0 after the last, for example 0,1,2,0
	/// with three. A null entry at either check stops the repeating call.
	/// </summary>
	private void changeRenderers() {
		if (minesRenderers[currentVisibleObjectIndex] == null) {
			CancelInvoke();
			return;
		}
		minesRenderers[currentVisibleObjectIndex].enabled = false;
		if (currentVisibleObjectIndex < minesRenderers.Length - 1) {
			currentVisibleObjectIndex ++;
		} else {
			currentVisibleObjectIndex = 0;
		}
		if (minesRenderers[currentVisibleObjectIndex] == null) {
			CancelInvoke();
			return;
		}
		minesRenderers[currentVisibleObjectIndex].enabled = true;
	}
	
	private void hideAllRenderers() {
		for (int i = 0; i < minesRenderers.Length; ++i) {
			minesRenderers[i].enabled = false;
		}
	}
}
