using System;
using System.Collections.Generic;

/// <summary>
/// Service registry by type: Set registers (a later Set replaces), Get returns null when none.
/// </summary>
public static class Dependencies
{
    static Dictionary<Type, object> registry = new Dictionary<Type, object>();

    public static void Set<T>(T obj)
    {
        registry[typeof(T)] = obj;
    }

    public static T Get<T>() where T : class
    {
        object obj;
        registry.TryGetValue(typeof(T), out obj);
        return (T)obj;
    }

    public static bool Has<T>()
    {
        return registry.ContainsKey(typeof(T));
    }
}
