using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide message board: hubs, ads and the login raise an ActionType with an optional payload,
/// and screens and controllers listen for it. Listeners always receive the payload as a string:
/// the raw server message, a number, or a response code as its integer value.
/// </summary>
public class EventManager
{
    private static EventManager instance;

    public static EventManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EventManager();
            }
            return instance;
        }
    }

    private Dictionary<ActionType, List<Action<string>>> listeners = new Dictionary<ActionType, List<Action<string>>>();

    /// <summary>
    /// Adds a listener for one action. With isUnique, earlier registrations of the same handler
    /// method (from this object or an older copy of the same screen) are dropped first, so a panel
    /// that registers on every enable or scene load is called once. Without it the listener is
    /// added beside the others, as the zombie mode does for the actions the wall also listens to.
    /// </summary>
    public void AddListener(ActionType actionType, Action<string> callback, bool isUnique = false)
    {
        if (callback == null)
        {
            return;
        }

        List<Action<string>> list;
        if (!listeners.TryGetValue(actionType, out list))
        {
            list = new List<Action<string>>();
            listeners.Add(actionType, list);
        }

        if (isUnique)
        {
            list.RemoveAll(item => item.Method == callback.Method);
        }
        else if (list.Contains(callback))
        {
            return;
        }
        list.Add(callback);
    }

    public void Invoke(ActionType actionType)
    {
        Invoke(actionType, null);
    }

    /// <summary>
    /// Calls every listener of the action with the payload as a string. Listeners whose object has
    /// been destroyed are dropped. A listener that throws is logged and the others still run.
    /// </summary>
    public void Invoke(ActionType actionType, object data)
    {
        List<Action<string>> list;
        if (!listeners.TryGetValue(actionType, out list) || list.Count == 0)
        {
            return;
        }

        list.RemoveAll(IsDestroyed);
        string message = ToMessage(data);

        // A listener may add or remove listeners while running, so a copy is walked.
        Action<string>[] current = list.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            try
            {
                current[i](message);
            }
            catch (Exception e)
            {
                Debug.LogError(actionType + " listener failed: " + e);
            }
        }
    }

    private static string ToMessage(object data)
    {
        if (data == null)
        {
            return null;
        }
        // A response code travels as its number, the same form the server sends under key "0".
        if (data is Enum)
        {
            return Convert.ToInt32(data).ToString();
        }
        return data.ToString();
    }

    private static bool IsDestroyed(Action<string> callback)
    {
        UnityEngine.Object target = callback.Target as UnityEngine.Object;
        return callback.Target is UnityEngine.Object && target == null;
    }
}
