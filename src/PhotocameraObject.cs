/*
 * Takes a snapshot on request, never on a click. It pauses the client queue for a configured time,
 * then plays the shot effects and posts the snapshot notifications.
 */
using Cyvatix.Audio;
using System.Collections;
using UnityEngine;

public class PhotocameraObject : InteractiveObject {
    public ParticleSystem ps;

    private AchievmentInfo achievmentInfo;

    private Coroutine _makeSnapshoot;

    protected override void Awake() {
        base.Awake();

        achievmentInfo = new AchievmentInfo("makesnapshot", 1, false, 1);

        // Clicks are turned off; snapshots start only through ExecuteSnapshoot.
        CanClick = false;
    }

    public void ExecuteSnapshoot() {
        // The coroutine handle is kept so that Processing can stop it at the end.
        _makeSnapshoot = StartCoroutine(ProcessOrder());
    }

    protected override IEnumerator Processing() {
        CleanAllPointers();

        LocalSingletonBehaviour<LevelInitManager>.I.CharacterSpriteController.PlayAnimateSnapshot();

        // The queue stays stopped for the configured "SnapshotDuration", read from the config and
        // converted to a float.
        LocalSingletonBehaviour<QueueManager>.I.stopQueue = true;

        yield return new WaitForSeconds(System.Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue("Photocamera", "SnapshotDuration")));

        LocalSingletonBehaviour<QueueManager>.I.stopQueue = false;

        processing = true;

        LocalSingletonBehaviour<LevelInitManager>.I.CharacterSpriteController.ExitSnapshotAnimate();

        AudioManager.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("waiter_shoot"), AudioManager.TypesAudioSource.Sfx, false);

        ps.Play();

        Debug.Log("PhotocameraSnapshoot");

        // Three notifications follow: achievement progress "makesnapshot" (1), "SnapshotCamera",
        // and "SnapshotTask" with value 1.
        NotificationCenter.DefaultCenter().PostNotification(this, "AchievmentHandler", achievmentInfo);
        NotificationCenter.DefaultCenter().PostNotification(this, "SnapshotCamera");
        NotificationCenter.DefaultCenter().PostNotification(this, "SnapshotTask", 1);

        // Stops the coroutine started by ExecuteSnapshoot.
        StopCoroutine(_makeSnapshoot);
    }
}
