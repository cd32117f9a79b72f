using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A progress bar whose first child holds the filled Image.
/// </summary>
public class SpriteProgressBarController : MonoBehaviour
{
    private float value;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = Mathf.Clamp01(value);
            transform.GetChild(0).GetComponent<Image>().fillAmount = this.value;
        }
    }
}
