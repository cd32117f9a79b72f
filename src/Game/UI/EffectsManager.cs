/*
 * Darkens and clears the screen by fading the alpha of a fader image, and drops coins taken from
 * the pool at a client. StartFadeIn and StartFadeOut both go through StartFade, which stops any
 * running fade first, so the latest call wins. StartForceIn makes the screen opaque at once.
 * WaitForEndEffects lets a coroutine wait while the fading flag is set. Each dropped coin is
 * posted with "OnDogTarget" so the helper can go for it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen fades on a screen-covering image, and the coins clients drop.
/// </summary>
public class EffectsManager : LocalSingletonBehaviour<EffectsManager>
{
    // The coin of a tip.
    private const int TipValue = 5;

    public GameObject CanvasUI;

    [SerializeField]
    private Image fader;
    [SerializeField]
    private float fadeTime = 0.3f;

    private bool fading;

    public void StartForceIn()
    {
        // Stopping the running fade here keeps a fade out from clearing the screen again after it
        // is forced opaque.
        StopAllCoroutines();
        fading = false;
        fader.gameObject.SetActive(true);
        SetAlpha(1f);
    }

    public void StartFadeIn()
    {
        StartFade(1f);
    }

    public void StartFadeOut()
    {
        StartFade(0f);
    }

    public IEnumerator WaitForEndEffects()
    {
        while (fading)
        {
            yield return null;
        }
    }

    public void DropCoin(ClientController client)
    {
        DropCoin(client, TipValue);
    }

    public void DropCoin(ClientController client, int value)
    {
        GameObject coin = LocalSingletonBehaviour<ObjectPool>.I.GetItem(Pool.Coin);
        // A client without a PointDrop drops the coin at its own position.
        coin.transform.position = client.PointDrop != null ? client.PointDrop.transform.position : client.transform.position;
        coin.GetComponent<DropObject>().Value = value;
        NotificationCenter.DefaultCenter().PostNotification(this, "OnDogTarget", new TargetDog(coin.transform, DogController.TargetType.Coin));
    }

    private void StartFade(float alpha)
    {
        StopAllCoroutines();
        fading = true;
        fader.gameObject.SetActive(true);
        StartCoroutine(Fade(alpha));
    }

    /// <summary>
    /// A clear fader is deactivated so it no longer covers the screen.
    /// </summary>
    private IEnumerator Fade(float alpha)
    {
        float start = fader.color.a;
        // The fade starts from the current alpha, so a reversed fade continues from where the last
        // one stopped. For example, with fadeTime 0.3 and 0.1-second frames, a fade in from 0 sets
        // alpha to 0, then 1/3, then 2/3.
        for (float time = 0f; time < fadeTime; time += Time.deltaTime)
        {
            SetAlpha(Mathf.Lerp(start, alpha, time / fadeTime));
            yield return null;
        }
        // The loop ends before time reaches fadeTime, so the exact target alpha is set here.
        SetAlpha(alpha);
        fader.gameObject.SetActive(alpha > 0f);
        fading = false;
    }

    private void SetAlpha(float alpha)
    {
        Color color = fader.color;
        color.a = alpha;
        fader.color = color;
    }
}
