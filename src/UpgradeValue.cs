/// <summary>
/// Pairs an upgrade name with a level, as ShowUpgrade methods receive it.
/// </summary>
public class UpgradeValue
{
	public string Name;

	public int Value;

	public UpgradeValue(string name, int value)
	{
		Name = name;
		Value = value;
	}
}
