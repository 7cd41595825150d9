/// <summary>
/// Two values; an unset field holds RAYCAST, member zero.
/// </summary>
public enum FireType
{
	RAYCAST, PHYSIC_PROJECTILE
}
