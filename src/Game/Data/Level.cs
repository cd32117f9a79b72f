using System.Collections.Generic;

/// <summary>
/// One level: money goal and expert score, its tables, bonus tasks (task name to value) and the
/// upgrade level of each object (upgrade key to level; a missing key means 0).
/// </summary>
public class Level
{
    public int Number;
    public int Goal;
    public int Expert;
    public List<Table> Tables;
    public Dictionary<string, int> BonusTasks;
    public Dictionary<string, int> ObjectsUpgrades;
}
