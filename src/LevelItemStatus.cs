/// <summary>
/// How a level item is shown in the level select list.
/// </summary>
public enum LevelItemStatus
{
    Completed,
    NotCompleted,
    Unlockable,
    Locked
}
