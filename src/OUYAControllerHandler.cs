/// <summary>
/// Receives button press data as an int array, and cursor side notifications.
/// </summary>
public interface OUYAControllerHandler
{
	void handleButtonPressed(int[] pressData);
	void onCursorAchievedSide (CursorAchievedSide side);
}
