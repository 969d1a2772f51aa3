/*
 * Delivers named notifications. An observer registered for a name has its method of that name called
 * with the Notification when one is posted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class NotificationCenter
{
    /// <summary>
    /// Shared instance, created by the first DefaultCenter call and reused afterwards; nothing in
    /// this class resets it.
    /// </summary>
    private static NotificationCenter defaultCenter;
    /// <summary>
    /// Observers per notification name; AddObserver keeps each list free of duplicates, and a name
    /// keeps its list even after its last observer is removed.
    /// </summary>
    private readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public static NotificationCenter DefaultCenter()
    {
        return defaultCenter ?? (defaultCenter = new NotificationCenter());
    }

    public void AddObserver(Component observer, string name)
    {
        if (!observers.TryGetValue(name, out var list))
        {
            observers[name] = list = new List<Component>();
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void RemoveObserver(Component observer, string name)
    {
        if (observers.TryGetValue(name, out var list))
        {
            list.Remove(observer);
        }
    }

    public void PostNotification(Component sender, string name, object data = null)
    {
        if (!observers.TryGetValue(name, out var list))
        {
            return;
        }
        // Unity's overloaded equality makes destroyed components equal null, so observers
        // destroyed without RemoveObserver are dropped here before delivery.
        list.RemoveAll(x => x == null);
        var notification = new Notification(sender, name, data);
        // Walks a copy, so a handler that adds or removes observers for this name does not disturb
        // the loop; an observer removed mid-loop still gets this notification.
        foreach (var observer in list.ToList())
        {
            // The handler must be an instance method, public or not, named exactly like the
            // notification and taking one Notification; an observer without such a method is
            // skipped.
            var method = observer.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Notification) }, null);
            method?.Invoke(observer, new object[] { notification });
        }
    }
}
