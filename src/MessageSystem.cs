/*
 * Stores one multicast delegate per pair of event name and delegate type in a static table.
 * Listeners with different argument types under one name therefore stay apart, and each broadcast
 * reaches only delegates of its own type. Adding and removing rebuild the stored delegate, and
 * broadcasting fetches it and invokes it in place.
 */
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

/// <summary>
/// Named broadcasts. A broadcast reaches every listener added under its name with the same
/// argument types; a name with no listener does nothing.
/// </summary>
public static class MessageSystem
{
    private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    private static string Key(string eventType, Type handlerType)
    {
        // Joins the name and the delegate type's full name with '|', so Callback<int> and
        // Callback<string> under one name get separate entries.
        return eventType + "|" + handlerType.FullName;
    }

    private static void Add(string eventType, Delegate handler)
    {
        string key = Key(eventType, handler.GetType());
        Delegate listeners;
        eventTable.TryGetValue(key, out listeners);
        // Delegate.Combine with a null first argument returns the handler alone, so the first
        // listener needs no special case. Adding the same handler twice makes it run twice.
        eventTable[key] = Delegate.Combine(listeners, handler);
    }

    private static T Find<T>(string eventType) where T : class
    {
        Delegate listeners;
        eventTable.TryGetValue(Key(eventType, typeof(T)), out listeners);
        // A missing key leaves listeners null, and as then gives null, which every broadcast
        // treats as having no listener.
        return listeners as T;
    }

    public static void AddListener(string eventType, Callback handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        Add(eventType, handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        string key = Key(eventType, handler.GetType());
        Delegate listeners;
        if (eventTable.TryGetValue(key, out listeners))
        {
            // Delegate.Remove drops only the last occurrence of the handler and yields null once
            // the last listener goes. The key stays in the table with that null.
            eventTable[key] = Delegate.Remove(listeners, handler);
        }
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        Remove(eventType, handler);
    }

    /// <summary>
    /// The listeners are read once before calling, so a listener may remove itself while called.
    /// </summary>
    public static void Broadcast(string eventType)
    {
        Callback callback = Find<Callback>(eventType);
        if (callback != null)
        {
            callback();
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Callback<T> callback = Find<Callback<T>>(eventType);
        if (callback != null)
        {
            callback(arg1);
        }
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        Callback<T, U, V> callback = Find<Callback<T, U, V>>(eventType);
        if (callback != null)
        {
            callback(arg1, arg2, arg3);
        }
    }

    /// <summary>
    /// Forgets every listener.
    /// </summary>
    public static void CleanUp()
    {
        eventTable.Clear();
    }
}
