/// <summary>
/// Fake touch helper; only declared by InputHelper, never created or read.
/// </summary>
public class TouchCreator
{
}
