/// <summary>
/// Three values; NORMAL is last, so an unset field holds HEAD_TO_HEAD.
/// </summary>
public enum RaceMode
{
	HEAD_TO_HEAD, HEAD_TO_HEAD_FOR_MONEY, NORMAL
}
