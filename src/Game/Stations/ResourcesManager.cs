using UnityEngine;

/// <summary>
/// Loads sounds, client animators, station models and ingredient sprites from Resources.
/// </summary>
public class ResourcesManager : LocalSingletonBehaviour<ResourcesManager>
{
    public AudioClip GetSfx(string name)
    {
        return Resources.Load<AudioClip>("Sounds/Sfx/" + name);
    }

    public AudioClip GetMusic(string name)
    {
        return Resources.Load<AudioClip>("Sounds/Music/" + name);
    }

    /// <summary>
    /// The controller is named "ClientNN": the client's animation states carry that prefix.
    /// </summary>
    public RuntimeAnimatorController GetClientAnimator(int type, int world)
    {
        return Resources.Load<RuntimeAnimatorController>(string.Format("Animators/Client{0:00}", type));
    }

    /// <summary>
    /// A station model of a world; null when there is none.
    /// </summary>
    public GameObject GetObject(int world, string objectName, string prefabName)
    {
        return Resources.Load<GameObject>(string.Format("Objects/World{0:00}/{1}", world, prefabName));
    }

    /// <summary>
    /// A station model of a scene (the collector worlds); null when there is none.
    /// </summary>
    public GameObject GetObject(string sceneName, string objectName, string prefabName)
    {
        return Resources.Load<GameObject>(string.Format("Objects/{0}/{1}", sceneName, prefabName));
    }

    public Sprite GetIngridientSprite(Ingredient ingredient)
    {
        return Resources.Load<Sprite>("Ingredients/" + ingredient.SpriteId);
    }
}
