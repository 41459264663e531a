/*
 * Broadcasts named game events to the listeners added for them ("Advanced C# Messenger" style).
 * Each signature (no argument, or one to four typed arguments) keeps its own table of event names;
 * a broadcast that nobody listens to does nothing. Listeners are removed by their owners.
 */
using System.Collections.Generic;

public static class Messenger
{
    private static Dictionary<string, Callback> eventTable = new Dictionary<string, Callback>();

    public static void AddListener(string eventType, Callback handler)
    {
        Callback d;
        // When the name has no entry yet, d stays null, and null + handler is just handler, so the
        // first listener needs no special case; adding A then B stores A+B, which calls A then B.
        eventTable.TryGetValue(eventType, out d);
        eventTable[eventType] = d + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Callback d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // Delegate subtraction takes out the last occurrence of handler in the chain. A
            // handler that was never added leaves d as it was; removing the only one makes d null.
            d -= handler;
            if (d == null)
            {
                // The emptied name is dropped so that a later Broadcast finds no entry and does
                // nothing, rather than calling a null delegate.
                eventTable.Remove(eventType);
            }
            else
            {
                // Delegates are immutable, so the shortened chain has to be stored back under the
                // name.
                eventTable[eventType] = d;
            }
        }
    }

    public static void Broadcast(string eventType)
    {
        Callback d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // Every handler runs at once on the caller's thread, in the order added. An exception
            // thrown by one stops the handlers after it.
            d();
        }
    }
}

public static class Messenger<T>
{
    /// <summary>
    /// A static field of a generic class is separate for each type argument, so
    /// Messenger&lt;string&gt; and Messenger&lt;int&gt; keep separate tables even for one event
    /// name.
    /// </summary>
    private static Dictionary<string, Callback<T>> eventTable = new Dictionary<string, Callback<T>>();

    public static void AddListener(string eventType, Callback<T> handler)
    {
        Callback<T> d;
        eventTable.TryGetValue(eventType, out d);
        eventTable[eventType] = d + handler;
    }

    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        Callback<T> d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            d -= handler;
            if (d == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = d;
            }
        }
    }

    public static void Broadcast(string eventType, T arg1)
    {
        Callback<T> d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // A listener only hears a broadcast made with the same argument type it was added
            // with.
            d(arg1);
        }
    }
}

public static class Messenger<T, U>
{
    /// <summary>
    /// Keyed by name for this exact pair of argument types; swapping T and U gives another table.
    /// </summary>
    private static Dictionary<string, Callback<T, U>> eventTable = new Dictionary<string, Callback<T, U>>();

    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        Callback<T, U> d;
        eventTable.TryGetValue(eventType, out d);
        eventTable[eventType] = d + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        Callback<T, U> d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            d -= handler;
            if (d == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = d;
            }
        }
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Callback<T, U> d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // Both arguments go to each handler in turn.
            d(arg1, arg2);
        }
    }
}

public static class Messenger<T, U, V, W>
{
    private static Dictionary<string, Callback<T, U, V, W>> eventTable = new Dictionary<string, Callback<T, U, V, W>>();

    public static void AddListener(string eventType, Callback<T, U, V, W> handler)
    {
        Callback<T, U, V, W> d;
        eventTable.TryGetValue(eventType, out d);
        eventTable[eventType] = d + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U, V, W> handler)
    {
        Callback<T, U, V, W> d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            d -= handler;
            if (d == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = d;
            }
        }
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, W arg4)
    {
        Callback<T, U, V, W> d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // Each handler gets the four arguments in the order they were passed.
            d(arg1, arg2, arg3, arg4);
        }
    }
}
