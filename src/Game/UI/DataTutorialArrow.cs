/// <summary>
/// Payload of "OnRotateArrow": the object named NameObject puts the arrow beside itself.
/// </summary>
public class DataTutorialArrow
{
    public string NameObject;
    public float OffsetArrow;
    public SidesTutorialArrow SideArrow;

    public DataTutorialArrow(string nameObject, float offsetArrow, SidesTutorialArrow side)
    {
        NameObject = nameObject;
        OffsetArrow = offsetArrow;
        SideArrow = side;
    }
}
