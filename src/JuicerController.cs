/*
 * Builds and runs a juicer made of blenders and trays. Init or PreviewInit reads the blender and
 * tray upgrade levels, then rebuilds the juicer model through InstancePrefab, and ShowUpgrade
 * rebuilds it again for one changed level. A "JuiceReady" notification from a blender puts its
 * juice on a free tray. If no tray is free, the blender waits in a queue. Each "JuiceTrayPickUp"
 * notification then releases the oldest waiting blender.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JuicerController : ObjectController, IUpgradeObject {
    public Slider ProgressBar;
    [SerializeField]
    private GameObject[] pointsProgressBar;
    [SerializeField]
    private float _yOffset;
    [SerializeField]
    private string nameObject = "Default";
    public List<TrayObject> Traies = new List<TrayObject>();

    /// <summary>
    /// Filled by InstancePrefab in child order, so ClickFirstBlender tries blenders in that order.
    /// </summary>
    private List<BlenderObject> blenders = new List<BlenderObject>();
    /// <summary>
    /// Oldest first: JuiceTrayPickUp always answers index 0.
    /// </summary>
    private List<BlenderObject> waitingBlenders = new List<BlenderObject>();

    /// <summary>
    /// Maps "JuicerBlenders" and "JuicerTraies" to their levels; the two values make up the prefab
    /// name.
    /// </summary>
    private Dictionary<string, int> upgrades = new Dictionary<string, int>();

    private void Awake() {
        // The notification names match the private handler methods JuiceReady and JuiceTrayPickUp
        // below.
        NotificationCenter.DefaultCenter().AddObserver(this, "JuiceReady");
        NotificationCenter.DefaultCenter().AddObserver(this, "JuiceTrayPickUp");
    }

    /// <summary>
    /// Clicks at most one blender: the first that is neither working nor already clicked. If every
    /// blender is busy, nothing happens.
    /// </summary>
    public void ClickFirstBlender() {
        for(int i = 0; i < blenders.Count; i++) {
            if(!blenders[i].IsWorking && !blenders[i].IsClicked) {
                blenders[i].SimulateClick          ();

                return;
            }
        }
    }

    public void Init() {
        // Add throws on a duplicate key, so the old entries must go before the two keys are added
        // again.
        upgrades.Clear();

        int blenderValue = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("JuicerBlenders");
        int trayValue = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("JuicerTraies");

        // In the collector world both levels are forced to 4, so the prefab name becomes
        // "Juicer1_44".
        if(GlobalSingletonBehaviour<TransitionManager>.I.IsCollectorWorld()) {
            blenderValue = 4;
            trayValue = 4;
        }

        upgrades.Add("JuicerBlenders", blenderValue);
        upgrades.Add("JuicerTraies", trayValue);

        // The name joins both levels, e.g. 2 blenders and 3 trays give "Juicer1_23".
        InstancePrefab("Juicer1_" + blenderValue + "" + trayValue, true);
    }

    /// <summary>
    /// Replaces the current juicer model with the named prefab and rebuilds the blender and tray
    /// lists from its children. When initParts is true, each blender is also given its progress-bar
    /// point.
    /// </summary>
    private void InstancePrefab(string namePrefab, bool initParts) {
        Transform child = null;

        for(int i = 0, count = gameObject.transform.childCount; i < count; i++) {
            child = gameObject.transform.GetChild(i);

            // Children tagged "ControllerUtil" survive every rebuild; everything else is removed.
            if(!child.CompareTag("ControllerUtil")) {
                Destroy(child.gameObject);
            }
        }

        for(int i = 0, count = blenders.Count; i < count; i++) {
            blenders[i].DestroyProgressBar();
        }

        blenders.Clear();
        Traies.Clear();

        GameObject prefabObject = LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorld(), nameObject, namePrefab);

        // When no prefab exists for the name, the method stops here, and the juicer is left with
        // no parts.
        if(!prefabObject) {
            return;
        }

        GameObject juicerObject = null;

        if(GlobalSingletonBehaviour<TransitionManager>.I.IsCollectorWorld()) {
            juicerObject = Instantiate(LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorldName(), nameObject, namePrefab));
        } else {
            juicerObject = Instantiate(LocalSingletonBehaviour<ResourcesManager>.I.GetObject(GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorld(), nameObject, namePrefab));
        }

        juicerObject.transform.SetParent(transform);
        // The model is placed 100 units above the controller, plus the serialized extra offset.
        juicerObject.transform.localPosition = new Vector3(0.0f, 100.0f + _yOffset, 0.0f);
        juicerObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        juicerObject.transform.localScale    = Vector3.one;

        int partCount = juicerObject.transform.childCount;
        int trayCount = 0;
        int blenderCount = 0;

        Transform part = null;
        Transform tray = null;
        Transform blender = null;

        for(int i = 0; i < partCount; i++) {
            part = juicerObject.transform.GetChild(i);

            if(part.name.Equals("Blenders")) {
                blenderCount = part.childCount;

                for(int j = 0; j < blenderCount; j++) {
                    blender = part.GetChild(j);

                    if(initParts) {
                        // Blender j takes pointsProgressBar[j], so the array needs at least as
                        // many entries as the prefab has blenders.
                        blender.GetComponent<BlenderObject>().Init(pointsProgressBar[j]);
                    }

                    blender.GetComponent<BlenderObject>().JuicerController    = this;
                    blender.GetComponent<BlenderObject>().NameObject          = string.Format("Blender{0:00}", (j + 1));
                    // Each blender sits one unit further along negative z than the one before: -1,
                    // -2, -3 and so on.
                    blender.localPosition = new Vector3(blender.localPosition.x, blender.localPosition.y, -j - 1.0f);
                    blenders.Add(blender.GetComponent<BlenderObject>());
                }
            }

            if(part.name.Equals("Trays")) {
                trayCount = part.childCount;

                for(int j = 0; j < trayCount; j++) {
                    tray = part.GetChild(j);

                    // Children without a TrayObject component are skipped and not counted in
                    // Traies.
                    if(tray.GetComponent<TrayObject>()) {
                        tray.GetComponent<TrayObject>().NameObject = string.Format("JuicerTray{0:00}", (j + 1));
                        tray.GetComponent<TrayObject>().zOffset = 0;
                        tray.GetComponent<TrayObject>().Sort();

                        Traies.Add(tray.GetComponent<TrayObject>());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Searches for a free tray and puts the sent ingredient on it. When the sender implements
    /// INotificationCallback, it gets SuccessfulCallback and the search ends. Otherwise the sender
    /// is queued as a waiting blender.
    /// </summary>
    private void JuiceReady(Notification notification) {
        TrayObject trayObject = null;

        for(int i = 0, count = Traies.Count; i < count; i++) {
            trayObject = Traies[i];

            if(trayObject.IsFree()) {
                trayObject.Init((Ingredient) notification.data, "JuiceTrayPickUp");

                if(notification.sender is INotificationCallback) {
                    (notification.sender as INotificationCallback).SuccessfulCallback();

                    return;
                }
            }
        }

        waitingBlenders.Add(notification.sender as BlenderObject);
    }

    private void JuiceTrayPickUp(Notification notification) {
        // With an empty queue, a pickup does nothing.
        if(waitingBlenders.Count > 0) {
            waitingBlenders[0].FailedCallback();
            waitingBlenders.RemoveAt(0);
        }
    }

    /// <summary>
    /// Does the same as Init, without the collector-world override and without initializing the
    /// blender parts.
    /// </summary>
    public void PreviewInit() {
        upgrades.Clear();

        int blenderValue = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("JuicerBlenders");
        int trayValue = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("JuicerTraies");

        upgrades.Add("JuicerBlenders", blenderValue);
        upgrades.Add("JuicerTraies", trayValue);

        InstancePrefab("Juicer1_" + blenderValue + "" + trayValue, false);
    }

    /// <summary>
    /// Needs Init or PreviewInit to have run first, because both dictionary keys are read
    /// afterwards.
    /// </summary>
    public void ShowUpgrade(UpgradeValue upgradeValue) {
        upgrades[upgradeValue.Name] = upgradeValue.Value;

        InstancePrefab("Juicer1_" + upgrades["JuicerBlenders"] + "" + upgrades["JuicerTraies"], false);
    }
}
