using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A client's speech bubble: the ordered items, or the cash sign when the client pays.
/// </summary>
public class BubbleController : MonoBehaviour
{
    // The values match the number of orders, which the client casts to a Type.
    public enum Type
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Cash
    }

    [SerializeField]
    private SpriteRenderer bubble;
    [SerializeField]
    private List<SpriteRenderer> slots;
    [SerializeField]
    private SpriteRenderer cash;
    [SerializeField]
    private GameObject highlight;

    public void Show(List<ClientOrder> orders, Type type)
    {
        bubble.gameObject.SetActive(true);
        cash.gameObject.SetActive(type == Type.Cash);
        if (type == Type.Cash)
        {
            cash.sprite = Resources.Load<Sprite>("Bubbles/cash");
        }
        for (int i = 0; i < slots.Count; i++)
        {
            bool used = type != Type.Cash && i < (int)type;
            slots[i].gameObject.SetActive(used);
            slots[i].sprite = used ? LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(orders[i].ingredient) : null;
        }
    }

    public void Hide()
    {
        bubble.gameObject.SetActive(false);
    }

    public void HideCash()
    {
        cash.gameObject.SetActive(false);
        Hide();
    }

    public void Clean()
    {
        foreach (SpriteRenderer slot in slots)
        {
            slot.sprite = null;
            slot.gameObject.SetActive(false);
        }
        cash.sprite = null;
        LightOffOrder();
        HideCash();
    }

    public void SetAngryBubble()
    {
        bubble.sprite = Resources.Load<Sprite>("Bubbles/angry");
    }

    public void SetNeutralBubble()
    {
        bubble.sprite = Resources.Load<Sprite>("Bubbles/neutral");
    }

    public void LightOnOrder()
    {
        highlight.SetActive(true);
    }

    public void LightOffOrder()
    {
        highlight.SetActive(false);
    }
}
