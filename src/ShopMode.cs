/// <summary>
/// Two values; an unset ShopMode holds BUY, member zero.
/// </summary>
public enum ShopMode
{
	BUY, SELL
}
