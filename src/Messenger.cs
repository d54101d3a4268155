/*
 * Lets code register handlers under a string key and later invoke them all at once by that key,
 * with variants for zero to three typed arguments. All four classes point at the same
 * MessengerInternal.eventTable, so each key holds one multicast delegate of one signature across
 * every variant. Every add, remove and broadcast first calls a MessengerInternal hook, then reads
 * or replaces the stored delegate. A broadcast whose argument types do not match the stored
 * delegate throws the exception built by CreateBroadcastSignatureException.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// This public class is located in the global namespace (by design). It is a simple
/// implementation of the Observer pattern that allows a decent amount of decoupling
/// while still allowing for type-safety (with some work from you, the user), and
/// performance.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// This is a reference to the shared table, not a copy, so changes made through any Messenger
    /// variant are seen by all of them.
    /// </summary>
    static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

    //No parameters
    public static void AddListener(string eventType, Callback handler)
    {
        // The dictionary indexer on the next line throws if the key is absent, so this relies on
        // the key being present once OnListenerAdding returns. A null entry casts to null, and
        // null + handler gives just the handler.
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        // Delegate subtraction removes the last matching occurrence of handler. Removing the only
        // one stores null under the key, and OnListenerRemoved is called after that store.
        eventTable[eventType] = (Callback)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType)
    {
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        Delegate d;
        // An unknown key invokes nothing here. A stored delegate of another signature, or a null
        // entry, fails the as-cast and reaches the throw below.
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback callback = d as Callback;

            if (callback != null)
            {
                // Handlers run synchronously in the order they were added, and if one throws, the
                // later ones are not called.
                callback();
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

/// <summary>
/// One parameter, no return type public class of the Messenger system. Allows you to specify
/// one parameter of the type specified. Any method passed into this version of the public class
/// must accept a single parameter of the type that is specified.
/// </summary>
/// <typeparam name="T">The type you'd like the handler method to accept</typeparam>
public static class Messenger<T>
{
    /// <summary>
    /// Each closed generic type gets its own static field, but all of them point at the same table.
    /// So a key registered through Messenger&lt;int&gt; throws when broadcast through
    /// Messenger&lt;string&gt;.
    /// </summary>
    static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

    public static void AddListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // Matching is on the exact delegate type, so the broadcast must use the same T that
            // the listeners registered with.
            Callback<T> callback = d as Callback<T>;

            if (callback != null)
            {
                callback(arg1);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

/// <summary>
/// Two parameters. No return type public class of the Messenger system. Allows you to specify
/// two parameters of the types specified. Any method passed into this version of the public class
/// must accept two parameters of the types that are specified.
/// </summary>
/// <typeparam name="T">The type of the first param of the method that will be called</typeparam>
/// <typeparam name="U">The type of the second param of the method that will be called</typeparam>
public static class Messenger<T, U>
{
    static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T, U> callback = d as Callback<T, U>;

            if (callback != null)
            {
                callback(arg1, arg2);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

/// <summary>
/// Three parameters. No return type public class of the Messenger system. Allows you to specify
/// three parameters of the types specified. Any method passed into this version of the public class
/// must accept three parameters of the types that are specified.
/// </summary>
/// <typeparam name="T">The type of the first param of the method that will be called</typeparam>
/// <typeparam name="U">The type of the second param of the method that will be called</typeparam>
/// <typeparam name="V">The type of the third param of the method that will be called</typeparam>
public static class Messenger<T, U, V>
{
    static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

    public static void AddListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
    {
        Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // The arguments are passed in the order given, so the listener's parameters must be
            // declared as T, U, V in that order.
            Callback<T, U, V> callback = d as Callback<T, U, V>;

            if (callback != null)
            {
                callback(arg1, arg2, arg3);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}
