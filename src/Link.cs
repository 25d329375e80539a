using UnityEngine;

/// <summary>
/// Hands an object to a freshly instantiated prefab before its Start.
/// </summary>
public class Link : MonoBehaviour
{
    object linked;

    public void Set(object obj)
    {
        linked = obj;
    }

    public T Get<T>()
    {
        return (T)linked;
    }
}
