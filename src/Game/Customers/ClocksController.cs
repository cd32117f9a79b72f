using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many clients of the level are still to come.
/// </summary>
public class ClocksController : LocalSingletonBehaviour<ClocksController>
{
    [SerializeField]
    private Text clientsText;

    public void UpdateClients(int count)
    {
        clientsText.text = count.ToString();
    }
}
