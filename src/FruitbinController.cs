/*
 * Spawns the fruit bin prefab that matches the bin's upgrade level. The prefab name is
 * "{nameObject}_{level}"; for example, "Default" at level 1 loads "Default_1". Rebuilding destroys
 * every child except those tagged "ControllerUtil", places the new prefab at the local origin and
 * spawns nothing if no prefab matches. The collector world forces level 2 and looks the prefab up
 * by scene world name.
 */
using UnityEngine;

public class FruitbinController : ObjectController, IUpgradeObject
{
    private int upgradeValue;

    [SerializeField]
    private string nameObject = "Default";

	public void Init()
	{
        upgradeValue = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName(nameObject);
        if (GlobalSingletonBehaviour<TransitionManager>.I.IsCollectorWorld())
        {
            upgradeValue = 2;
        }
        InstancePrefab(string.Format("{0}_{1}", nameObject, upgradeValue));
    }

    private void InstancePrefab(string namePrefab)
    {
        {
			int childCount = gameObject.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = gameObject.transform.GetChild(i);
				if (!child.CompareTag("ControllerUtil"))
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
		}
		if (!(LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorld(), nameObject, namePrefab) == null))
		{
			GameObject obj = (!GlobalSingletonBehaviour<TransitionManager>.I.IsCollectorWorld()) ? 
			                  UnityEngine.Object.Instantiate(LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorld(), nameObject, namePrefab)) : 
                              UnityEngine.Object.Instantiate(LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorldName(), nameObject, namePrefab));
			obj.transform.SetParent(base.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
		}
	}

    public void PreviewInit()
    {
        // A preview is the same as a full Init, including the collector-world override.
        Init();
    }

    public void ShowUpgrade(UpgradeValue upgradeValue)
    {
        // Only the level is used; the upgrade's Name is ignored.
        InstancePrefab(string.Format("{0}_{1}", nameObject, upgradeValue.Value));
    }
}
