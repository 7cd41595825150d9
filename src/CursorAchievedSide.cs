/// <summary>
/// Four directional values, passed to OUYAControllerHandler.onCursorAchievedSide as its only
/// argument.
/// </summary>
public enum CursorAchievedSide
{
	LEFT, RIGHT, UP, DOWN
}
