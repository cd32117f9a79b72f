/*
 * Init sets the label and starts a coroutine that slides the pop-up from start to end over about a
 * second of frame time, waits 1.5 seconds, sets IsDone and frees the object back to the pool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An unlock pop-up: slides in, stays a moment, then goes back to the pool.
/// </summary>
public class UIAchievment : MonoBehaviour
{
    [SerializeField]
    private Text label;

    public bool IsDone { get; private set; }

    public void Init(Vector3 start, Vector3 end, string text, int index, string shortName)
    {
        IsDone = false;
        label.text = text;
        StartCoroutine(Showing(start, end));
    }

    private IEnumerator Showing(Vector3 start, Vector3 end)
    {
        for (float time = 0f; time < 1f; time += Time.deltaTime)
        {
            transform.localPosition = Vector3.Lerp(start, end, time);
            yield return null;
        }
        // The loop stops before time reaches 1, so this puts the pop-up exactly at end.
        transform.localPosition = end;
        yield return new WaitForSeconds(1.5f);
        IsDone = true;
        LocalSingletonBehaviour<ObjectPool>.I.FreeItem(gameObject);
    }
}
