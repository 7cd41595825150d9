/// <summary>
/// Three values numbered zero to two: GOLD, SILVER, then BRONZE.
/// </summary>
public enum PrizeType
{
	GOLD, SILVER, BRONZE
}
