/*
 * Looks up a Texture for each part, and registers itself in Dependencies before its base setup.
 */
using UnityEngine;
using fenladex;

public class CustomizeTextureMap : ObjectMap<Customizables, Texture>
{
    private void Awake()
    {
        Dependencies.Set<CustomizeTextureMap>(this);
        base.Awake();

    }
}
