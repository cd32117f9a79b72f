/*
 * Builds the freezer station's visuals from two upgrade levels and tracks the FreezerObject units
 * inside it. Init and PreviewInit load the "Freezer1" and "Freezer2" levels into the upgrades
 * dictionary, and ShowUpgrade changes one of them. Each then calls InstancePrefab with a prefab
 * name that GetUpgradeKey derives from those levels. InstancePrefab clears the old children and
 * progress bars and spawns the new prefab. Only the Init path registers the spawned units in
 * freezers, which GetFreeFreezer and CleanPointers then use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FreezerController : ObjectController, IUpgradeObject
{
	[SerializeField]
	private GameObject[] pointsProgressBar;

	[SerializeField]
	private Transform Target;

	[SerializeField]
	private Transform _freezerPoint;

    [SerializeField]
	private string nameObject = "Default";

	/// <summary>
	/// Filled only by InstancePrefab when called from Init, so previews leave it empty.
	/// </summary>
	private List<FreezerObject> freezers = new List<FreezerObject>();

	/// <summary>
	/// Maps "Freezer1" and "Freezer2" to their upgrade levels; GetUpgradeKey and IsDoubleFreezer
	/// index both keys directly.
	/// </summary>
	private Dictionary<string, int> upgrades = new Dictionary<string, int>();

	public void CleanPointers()
	{
		var count = freezers.Count;
        for (var i = 0; i < count; i++)
        {
            freezers[i].CleanAllPointers();
        }
	}

	public FreezerObject GetFreeFreezer()
	{
		// Returns the first unit that shows no finished ingredient sprite and is not running, or
		// null if every unit is busy or none were registered.
		foreach (FreezerObject freezerObject in freezers)
		{
			if (!(freezerObject.IngridientSprite.sprite == null) || freezerObject.IsWorking)
			{
				continue;
			}
			return freezerObject;
		}
		return null;
	}

	public override bool CanBeUpgrade(string fullkeyupgrade)
	{
		// No upgrade can advance unless at least one level is above zero; otherwise the config's
		// "CanUpgradeNext" flag for the given key decides.
		if (GetSumUpgrade() > 0)
		{
			return Convert.ToBoolean(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue(fullkeyupgrade, "CanUpgradeNext"));
		}
		return false;
	}

	public override int GetSumUpgrade()
	{
		var sum = 0;
		foreach (var key in upgrades.Keys)
		{
			sum += upgrades[key];
		}
		return sum;
	}

	private bool IsDoubleFreezer()
	{
		// The count check guards the "Freezer2" lookup, which would throw if the key were missing.
		if (upgrades.Count > 1)
		{
			if (!upgrades["Freezer2"].Equals(0))
			{
				return true;
			}
			return false;
		}
		return false;
	}

	public void Init()
	{
		upgrades.Clear();
		var freezer1Value = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("Freezer1");
		var freezer2Value = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("Freezer2");
        // The collector world ignores saved progress and forces both units to level 2, which gives
        // the key "22".
        if (GlobalSingletonBehaviour<TransitionManager>.I.IsCollectorWorld())
        {
            freezer1Value = 2;
            freezer2Value = 2;
        }
		upgrades.Add("Freezer1", freezer1Value);
		upgrades.Add("Freezer2", freezer2Value);
		InstancePrefab(string.Format("{0}_{1}", nameObject, GetUpgradeKey()), true);
	}

	private void InstancePrefab(string prefabName, bool isPartInit)
	{
		{
			// Unity defers Destroy to the end of the frame, so indexing children while counting up
			// stays valid; children tagged "ControllerUtil" survive the rebuild.
			var childCount = gameObject.transform.childCount;
			for (var i = 0; i < childCount; i++)
			{
				Transform child = gameObject.transform.GetChild(i);
				if (!child.CompareTag("ControllerUtil"))
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
		}

        {
			// Each unit's progress bar sits under the UI canvas rather than under this object, so
			// it must be destroyed separately.
			var count = freezers.Count;
			for (var i = 0; i < count; i++)
			{
				freezers[i].DestroyProgressBar();
			}
		}
		freezers.Clear();
		// If no prefab matches, nothing is spawned and freezers stays empty.
		if (!(LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorld(), nameObject, prefabName) == null))
		{
			// The collector world looks up the prefab by scene world name rather than by scene
			// world.
			var obj = (!GlobalSingletonBehaviour<TransitionManager>.I.IsCollectorWorld()) ? 
			           UnityEngine.Object.Instantiate(LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorld(), nameObject, prefabName)) :
                       UnityEngine.Object.Instantiate(LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorldName(), nameObject, prefabName));
			obj.transform.SetParent(base.transform);
			obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
			obj.transform.localScale = Vector3.one;
			// When a second unit is present, a different fallback position is used if no
			// _freezerPoint is assigned.
			if (IsDoubleFreezer())
			{
				if (_freezerPoint == null)
				{
					obj.transform.localPosition = new Vector3(85.1f, 155.9f, 0f);
				}
                else
                {
                    obj.transform.localPosition = _freezerPoint.localPosition;
                }
			}
			else if (_freezerPoint == null)
			{
				obj.transform.localPosition = new Vector3(40f, 132f, 0f);
			}
            else
            {
                obj.transform.localPosition = _freezerPoint.localPosition;
            }
			// Previews stop here, so their units get no Init, no progress bar and no entry in
			// freezers.
			if (!isPartInit)
			{
				return;
			}
			// The prefab is either a single unit with FreezerObject on its root, or a holder whose
			// direct children each carry one.
			if (obj.GetComponent<FreezerObject>())
			{
				obj.GetComponent<FreezerObject>().Init();
				obj.GetComponent<FreezerObject>().Target = Target;
				freezers.Add(obj.GetComponent<FreezerObject>());
				return;
			}
			{
				var childCount = obj.transform.childCount;
				for (var i = 0; i < childCount; i++)
				{
					GameObject unit = obj.transform.GetChild(i).gameObject;
					if (unit.GetComponent<FreezerObject>())
					{
						unit.GetComponent<FreezerObject>().Init();
						freezers.Add(unit.GetComponent<FreezerObject>());
					}
				}
			}
		}
	}

	public void PreviewInit()
	{
		upgrades.Clear();
		int freezer1Value = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("Freezer1");
		int freezer2Value = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("Freezer2");
		upgrades.Add("Freezer1", freezer1Value);
		upgrades.Add("Freezer2", freezer2Value);
		// Passes false, so the preview prefab is shown but no working units are registered, and
		// the collector-world override is not applied.
		InstancePrefab(string.Format("{0}_{1}", nameObject, GetUpgradeKey()), false);
	}

	public void ShowUpgrade(UpgradeValue upgradeValue)
	{
		// An unknown upgrade name leaves the levels unchanged, but the prefab is still rebuilt.
		if (upgrades.ContainsKey(upgradeValue.Name))
		{
			upgrades[upgradeValue.Name] = upgradeValue.Value;
		}
		InstancePrefab(string.Format("{0}_{1}", nameObject, GetUpgradeKey()), false);
	}

	private string GetUpgradeKey()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// If both levels are zero or less, the result is null, which string.Format prints as
		// nothing.
		if (upgrades["Freezer1"] + upgrades["Freezer2"] <= 0)
		{
			return null;
		}
		// The positive level is always written first. For example, Freezer1=2 and Freezer2=1 gives
		// "21", while Freezer1=0 and Freezer2=3 gives "30".
		if (upgrades["Freezer1"] <= 0)
		{
			stringBuilder.Append(upgrades["Freezer2"]);
			stringBuilder.Append(upgrades["Freezer1"]);
		}
		else
		{
			stringBuilder.Append(upgrades["Freezer1"]);
			stringBuilder.Append(upgrades["Freezer2"]);
		}
		return stringBuilder.ToString();
	}
}
