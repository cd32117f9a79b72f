using System.Collections.Generic;

/// <summary>
/// A table of a level: Number is the seat's Index, Clients sit there one after another.
/// </summary>
public class Table
{
    public int Number;
    public List<Client> Clients;
}
