using System.Collections.Generic;

/// <summary>
/// Saved result of a played level: its best score and the upgrades bought for it (null when
/// none were saved).
/// </summary>
public class DumpLevel
{
    public int Number;
    public int Scores;
    public Dictionary<string, int> Upgrades;
}
