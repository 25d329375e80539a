using System.Collections.Generic;

/// <summary>
/// One dispatcher per event type; listeners may add, remove or dispatch while being called.
/// </summary>
public class MeventDispatcher<T>
{
    public static readonly MeventDispatcher<T> Instance = new MeventDispatcher<T>();

    List<IMeventListener<T>> listeners = new List<IMeventListener<T>>();

    public void AddListener(IMeventListener<T> listener)
    {
        listeners.Add(listener);
    }

    public void RemoveListener(IMeventListener<T> listener)
    {
        listeners.Remove(listener);
    }

    public void DispatchMevent(T mevent)
    {
        // Iterates over a copy so changes made by a listener do not break the loop.
        foreach (var listener in listeners.ToArray())
            listener.OnMevent(mevent);
    }
}
