/// <summary>
/// Notification payload for AchievementManager's handler: the achievement short name, the progress
/// value to add and a repeat count.
/// </summary>
public class AchievmentInfo
{
    public AchievmentInfo(string shortName, int deltaProgress, bool single, int count = 1)
    {
        ShortName = shortName;
        DeltaProgress = deltaProgress;
        Count = count;
        Single = single;
    }

    public string ShortName { get; set; }
    public int DeltaProgress { get; set; }
    public int Count { get; set; }
    public bool Single { get; set; }
}
