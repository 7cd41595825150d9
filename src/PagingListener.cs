/// <summary>
/// Callback interface receiving a current page number and the total page count.
/// </summary>
public interface PagingListener
{
	void onPageChanged(int currentPage, int allPages);
}
