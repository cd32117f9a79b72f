using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Message passed to observers: who posted it, under which name, and its payload.
/// </summary>
public class Notification
{
    public object sender;
    public string name;
    public object data;

    public Notification(object sender, string name, object data = null)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }
}

/// <summary>
/// Delivers notifications by name: each observer's method of that name (private too) is called
/// with the Notification, or with nothing when it takes no parameter.
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter defaultCenter;

    private readonly Dictionary<string, List<object>> observers = new Dictionary<string, List<object>>();

    public static NotificationCenter DefaultCenter()
    {
        if (defaultCenter == null)
        {
            defaultCenter = new NotificationCenter();
        }
        return defaultCenter;
    }

    /// <summary>
    /// A repeated registration of the same observer under the same name is ignored.
    /// </summary>
    public void AddObserver(object observer, string name)
    {
        if (observer == null || string.IsNullOrEmpty(name))
        {
            return;
        }
        if (!observers.TryGetValue(name, out List<object> list))
        {
            list = new List<object>();
            observers[name] = list;
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void RemoveObserver(object observer, string name)
    {
        if (observers.TryGetValue(name, out List<object> list))
        {
            list.Remove(observer);
        }
    }

    /// <summary>
    /// Observers added while a post runs get the next post; observers removed while it runs are
    /// skipped; destroyed observers are dropped.
    /// </summary>
    public void PostNotification(object sender, string name, object data = null)
    {
        if (!observers.TryGetValue(name, out List<object> list))
        {
            return;
        }
        Notification notification = new Notification(sender, name, data);
        foreach (object observer in list.ToArray())
        {
            if (!list.Contains(observer))
            {
                continue;
            }
            if (observer is UnityEngine.Object unityObject && unityObject == null)
            {
                list.Remove(observer);
                continue;
            }
            MethodInfo method = FindMethod(observer.GetType(), name);
            if (method == null)
            {
                continue;
            }
            try
            {
                method.Invoke(observer, method.GetParameters().Length == 0 ? null : new object[] { notification });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    private static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name == name && method.GetParameters().Length <= 1)
                {
                    return method;
                }
            }
        }
        return null;
    }
}
