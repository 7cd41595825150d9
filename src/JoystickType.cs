/// <summary>
/// Six values; an unset field holds ps3, the first member.
/// </summary>
public enum JoystickType {
	ps3, ps2, xbox, ouya, usb, none
}
