/// <summary>
/// Three values, SEMI_AUTO, FULL_AUTO and BURST, numbered zero to two.
/// </summary>
public enum FireMode
{
	SEMI_AUTO, FULL_AUTO, BURST
}
