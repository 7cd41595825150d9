// This script selects GUI skin based on current screen dimensions.
// For test phase - two skins presented - hall res and low res.
// Maximum value for screen width is configured, for this value resolution will be low.
// For all other scrren sizes - high res skin wil be used.

using UnityEngine;

public class MultiResSkin : MonoBehaviour {
	
	public GUISkin lowResSkin;	
	public GUISkin hiResSkin;
	
	// THIS IS Hard-coded maximum value for screenwidth for which we should use low res resources
	// otherwise we will use high res resources - GUI sheet, and fonts
	private int lowResSkinWidthMax = 640;
	
	/// <summary>
	/// Widths up to 640 inclusive get lowResSkin. For example, 640 gives low res and 800 gives high
	/// res.
	/// </summary>
	public GUISkin getGUISkinForScreenWidth(int screenWidth) {
		if (screenWidth > lowResSkinWidthMax) {
			return hiResSkin;
		} 
		return lowResSkin;
	}
}
