/// <summary>
/// Receives each event that MeventDispatcher&lt;T&gt; dispatches to its added listeners.
/// </summary>
public interface IMeventListener<T>
{
    void OnMevent(T mevent);
}
