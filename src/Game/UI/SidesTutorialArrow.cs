/// <summary>
/// Where the tutorial arrow stands beside its target: Top is +z, Bot -z, Left -x, Right +x.
/// </summary>
public enum SidesTutorialArrow
{
    None,
    Top,
    Bot,
    Left,
    Right
}
