/*
 * A static publish-subscribe registry: listeners register per event name, and Notify calls each
 * listener of that name in registration order with a fresh NotificationData. UnRegist drops a name
 * once its last listener is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager
{

    private static Dictionary<string, List<INotificationListener>> All = new Dictionary<string, List<INotificationListener>>();

    public static void Regist(string eventName, INotificationListener listener)
    {
        // Duplicates are not checked, so registering the same listener twice makes Notify call it
        // twice.
        if (All.ContainsKey(eventName))
        {
            All[eventName].Add(listener);
        }
        else
        {
            All.Add(eventName, new List<INotificationListener>() { listener });
        }
    }

    /// <summary>
    /// 注销事件
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="listener"></param>
    public static void UnRegist(string eventName, INotificationListener listener)
    {
        if (All.ContainsKey(eventName))
        {
            var listeners = All[eventName];
            // List.Remove takes out only the first matching entry, so one UnRegist undoes one
            // Regist.
            listeners.Remove(listener);
            if (listeners.Count == 0)
            {
                All.Remove(eventName);
            }
        }
        else
        {
            Debug.Log("There is no event named " + eventName); ;
        }
    }

    /// <summary>
    /// Content defaults to null, and a name with no listeners is only logged.
    /// </summary>
    public static void Notify(string eventName, object content = null)
    {
        if (All.ContainsKey(eventName))
        {
            List<INotificationListener> listeners = All[eventName];
            foreach (INotificationListener listener in listeners)
            {
                listener.Handle(new NotificationData()
                {
                    Type = eventName,
                    Content = content,
                });
            }
        }
        else
        {
            Debug.Log("There is no event named " + eventName);
        }
    }
}

public class NotificationData
{
    public string Type;
    public object Content;
}
