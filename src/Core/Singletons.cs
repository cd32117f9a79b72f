using UnityEngine;

/// <summary>
/// Scene-lifetime singleton: I and Instance point at the scene's copy (found on first use when its
/// Awake has not run yet). DoAwake runs from Awake, DoDestroy from OnDestroy.
/// </summary>
public abstract class LocalSingletonBehaviour<T> : MonoBehaviour where T : LocalSingletonBehaviour<T>
{
    private static T instance;

    public static T I
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static T Instance
    {
        get { return I; }
    }

    protected virtual void Awake()
    {
        instance = (T)this;
        DoAwake();
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            DoDestroy();
            instance = null;
        }
    }

    public virtual void DoAwake()
    {
    }

    public virtual void DoDestroy()
    {
    }
}

/// <summary>
/// Singleton kept across scene loads: the first copy survives, a later copy destroys itself.
/// </summary>
public abstract class GlobalSingletonBehaviour<T> : LocalSingletonBehaviour<T> where T : GlobalSingletonBehaviour<T>
{
    protected override void Awake()
    {
        if (I != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        base.Awake();
    }
}
