/*
 * Checks core services in a fresh scene started at index 0. The notification center must deliver
 * to private handlers, ignore duplicate registrations, skip observers removed mid-post, and drop
 * destroyed ones. The global singleton must survive a scene load as a single instance. Listener
 * counts calls so each test can read what arrived.
 */
using UnityEngine;
using Xunit;

public class CoreTests : SceneTest
{
    /// <summary>
    /// Test observer with private handlers. Ping stores the payload and, when RemoveOther is set,
    /// unsubscribes Other from Ping during the same post.
    /// </summary>
    private class Listener : MonoBehaviour
    {
        public int WithData;
        public int WithoutData;
        public object LastData;
        public bool RemoveOther;
        public Listener Other;

        private void Ping(Notification notification)
        {
            WithData++;
            LastData = notification.data;
            if (RemoveOther)
            {
                NotificationCenter.DefaultCenter().RemoveObserver(Other, "Ping");
            }
        }

        private void Bare()
        {
            WithoutData++;
        }
    }

    private static Listener NewListener()
    {
        return new GameObject("Listener").AddComponent<Listener>();
    }

    [Fact]
    public void NotificationsReachPrivateHandlersOnceWithOrWithoutParameter()
    {
        Engine.StartScene(0);
        Listener listener = NewListener();
        NotificationCenter.DefaultCenter().AddObserver(listener, "Ping");
        // Registering the same name twice must still give one call per post, so WithData stays at
        // 1.
        NotificationCenter.DefaultCenter().AddObserver(listener, "Ping");
        NotificationCenter.DefaultCenter().AddObserver(listener, "Bare");

        NotificationCenter.DefaultCenter().PostNotification(this, "Ping", 7);
        NotificationCenter.DefaultCenter().PostNotification(this, "Bare");

        Assert.Equal(1, listener.WithData);
        Assert.Equal(7, listener.LastData);
        Assert.Equal(1, listener.WithoutData);
    }

    [Fact]
    public void ObserverRemovedDuringAPostIsSkippedAndDestroyedOnesAreDropped()
    {
        Engine.StartScene(0);
        Listener first = NewListener();
        Listener second = NewListener();
        first.RemoveOther = true;
        first.Other = second;
        NotificationCenter.DefaultCenter().AddObserver(first, "Ping");
        NotificationCenter.DefaultCenter().AddObserver(second, "Ping");

        // first was added before second, so its handler runs first and removes second before its
        // turn. second staying at 0 shows the removal takes effect within the current post.
        NotificationCenter.DefaultCenter().PostNotification(this, "Ping");
        Assert.Equal(1, first.WithData);
        Assert.Equal(0, second.WithData);

        Object.Destroy(first.gameObject);
        // The frame lets the destroy complete. The next post must skip the dead observer without
        // error.
        Engine.Frame();
        NotificationCenter.DefaultCenter().PostNotification(this, "Ping");
        Assert.Equal(1, first.WithData);
    }

    [Fact]
    public void GlobalSingletonSurvivesASceneLoadAndItsSecondCopyGoes()
    {
        Engine.StartScene(0);
        TransitionManager transition = GlobalSingletonBehaviour<TransitionManager>.I;
        // Setting a value before the load shows later that the same instance kept its state, and
        // that no second copy stayed.
        transition.TargetLevel = 12;

        transition.LoadMainMenu(false);
        Engine.Frame();
        Engine.Frame();

        Assert.Same(transition, GlobalSingletonBehaviour<TransitionManager>.I);
        Assert.Equal(12, GlobalSingletonBehaviour<TransitionManager>.I.TargetLevel);
        Assert.Single(Object.FindObjectsOfType<TransitionManager>());
        Assert.Equal(TransitionManager.idSceneMainMenu, transition.GetIDCurrentScene());
    }
}
