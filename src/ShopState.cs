/// <summary>
/// Two values; an unset ShopState field holds SHOW_ITEMS, member zero.
/// </summary>
public enum ShopState
{
	SHOW_ITEMS, SHOW_DETAILS
}
