using System.Collections;
using UnityEngine;

/// <summary>
/// A short sign over a client when its mood rises, falls, or it leaves angry.
/// </summary>
public class MoodEffect : MonoBehaviour
{
    public enum EffectType
    {
        up,
        down,
        leave
    }

    public void ShowEffect(EffectType type)
    {
        StopAllCoroutines();
        StartCoroutine(Showing(type));
    }

    private IEnumerator Showing(EffectType type)
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = Resources.Load<Sprite>("Effects/" + type);
        yield return new WaitForSeconds(0.5f);
        spriteRenderer.sprite = null;
    }
}
