/// <summary>
/// The level map's worlds: three main worlds of 20 levels and three collector worlds.
/// </summary>
public enum Worlds
{
    World01,
    World02,
    World03,
    CollectorWorld01,
    CollectorWorld02,
    CollectorWorld03
}
