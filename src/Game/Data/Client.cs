using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A client of a level: its look (Type, the animator "ClientNN"), starting mood, orders and
/// timings in seconds. TimePay, TimeExitAngry and MoodFromWaiter keep their defaults when the
/// levels file leaves them out.
/// </summary>
public class Client
{
    public int Type;
    public int Mood;

    [JsonIgnore]
    public List<ClientOrder> Orders;

    public float TimeOrder;
    public float TimePay = 1f;
    public float TimeExitAngry = 0.5f;
    public float TimeDropMood;
    public int MoodFromWaiter = 1;
    public int MoodExitHappy;

    // The levels file holds the orders as ingredient values.
    [JsonProperty("Orders")]
    private List<int> OrderValues
    {
        set { Orders = value.ConvertAll(v => new ClientOrder { ingredient = GameConst.GetIngredientWithValue(v) }); }
    }

    /// <summary>
    /// Seconds an unserved client waits before its mood drops by one point.
    /// </summary>
    public float GetTimeDropOneMoodPoint()
    {
        return TimeDropMood;
    }
}
