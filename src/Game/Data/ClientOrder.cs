/// <summary>
/// One dish a client asks for; Revealed while it is the order shown in the client's bubble.
/// </summary>
public class ClientOrder
{
    public Ingredient ingredient;

    public bool Revealed;
}
