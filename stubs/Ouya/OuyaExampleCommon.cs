// Stand-in for the OUYA SDK's controller helper (OuyaExampleCommon): one controller whose buttons and
// axes the host sets with setButton/setAxis.
using System.Collections.Generic;

public class OuyaExampleCommon
{
	public static OuyaSDK.OuyaPlayer Player = OuyaSDK.OuyaPlayer.player1;
	/// <summary>Names of the connected controllers, refreshed by UpdateJoysticks.</summary>
	public static string[] Joysticks = new string[0];

	static Dictionary<OuyaSDK.KeyEnum, bool> buttons = new Dictionary<OuyaSDK.KeyEnum, bool>();
	static Dictionary<OuyaSDK.KeyEnum, float> axes = new Dictionary<OuyaSDK.KeyEnum, float>();

	public static void setButton(OuyaSDK.KeyEnum key, bool down) { buttons[key] = down; }
	public static void setAxis(OuyaSDK.KeyEnum key, float value) { axes[key] = value; }

	public static bool GetButton(OuyaSDK.KeyEnum key, OuyaSDK.OuyaPlayer player)
	{
		bool down;
		return player == Player && buttons.TryGetValue(key, out down) && down;
	}

	public static float GetAxis(OuyaSDK.KeyEnum key, OuyaSDK.OuyaPlayer player)
	{
		float value;
		return player == Player && axes.TryGetValue(key, out value) ? value : 0f;
	}

	/// <summary>The controller counts as connected once the host has set any of its state.</summary>
	public static void UpdateJoysticks()
	{
		Joysticks = buttons.Count + axes.Count > 0 ? new string[] { "OUYA Game Controller" } : new string[0];
	}
}
