using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loader scene's script: loads the scene TransitionManager targets, by name when one is set.
/// </summary>
public class LoaderManager : MonoBehaviour
{
    private void Start()
    {
        TransitionManager transition = GlobalSingletonBehaviour<TransitionManager>.I;
        if (!string.IsNullOrEmpty(transition.TargetSceneName))
        {
            SceneManager.LoadScene(transition.TargetSceneName);
        }
        else
        {
            SceneManager.LoadScene(transition.TargetSceneId);
        }
    }
}
