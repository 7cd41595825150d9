/// <summary>
/// Five values; ARROWS comes first and is therefore an unset field's value.
/// </summary>
public enum SteeringMethod
{
	ARROWS, STEERING_WHEEL, GSENSOR, TILT, JOYSTICK
}
