/// <summary>
/// One tier of an achievement: the progress Value to reach, a Done flag that CheckUnlock sets once,
/// and an Index passed to the unlock popup.
/// </summary>
public class AchievmentTarget
{
    public AchievmentTarget(string shortNameAchievment, int value, bool done, int index)
    {
        ShortNameAchivement = shortNameAchievment;
        Value = value;
        Done = done;
        Index = index;
    }

    public string ShortNameAchivement { get; set; }
    public int Value { get; set; }
    public int Index { get; set; }
    public bool Done { get; set; }

    public override string ToString()
    {
        return string.Format("{0}: {1}, {2}", ShortNameAchivement, Value, Done);
    }
}
