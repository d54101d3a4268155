/// <summary>
/// An empty subclass of Panel that adds no members of its own.
/// </summary>
public class AchievePanel : Panel
{
}
