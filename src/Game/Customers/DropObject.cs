using Cyvatix.Audio;
using Cyvatix.Core;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A coin dropped by a client; the player's tap or the dog takes it.
/// </summary>
public class DropObject : MonoBehaviour, IPointerDownHandler
{
    public int Value;

    public void OnPointerDown(PointerEventData eventData)
    {
        Take();
    }

    public void Take()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "AchievmentHandler", new AchievmentInfo("takemoney", Value, false, 1));
        NotificationCenter.DefaultCenter().PostNotification(this, "TakeMoneyTask", Value);
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("coin_take"), AudioManager.TypesAudioSource.Sfx);
        // Back in the pool the coin is inactive, so a dog heading for it picks another target.
        LocalSingletonBehaviour<ObjectPool>.I.FreeItem(gameObject);
    }
}
