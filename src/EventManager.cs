using System;
using System.Collections.Generic;

/// <summary>
/// Named events between the screens: a handler registered under a name runs on each Send of it.
/// </summary>
public class EventManager : MonoSingleton<EventManager>
{
    private readonly Dictionary<string, Action<object[]>> handlers = new Dictionary<string, Action<object[]>>();

    public void Register(string eventName, Action<object[]> handler)
    {
        handlers.TryGetValue(eventName, out Action<object[]> registered);
        handlers[eventName] = registered + handler;
    }

    public void UnRegister(string eventName, Action<object[]> handler)
    {
        if (handlers.TryGetValue(eventName, out Action<object[]> registered))
        {
            handlers[eventName] = registered - handler;
        }
    }

    public void Send(string eventName, params object[] args)
    {
        if (handlers.TryGetValue(eventName, out Action<object[]> registered) && registered != null)
        {
            registered(args);
        }
    }
}
