/*
 * Hides the target object on Awake; EnableObject shows it again when called.
 */
using UnityEngine;

public class EnableGameObject : MonoBehaviour
{
    public GameObject GameObjectToEnable;

    void Awake()
    {
        GameObjectToEnable.SetActive(false);
    }

    public void EnableObject()
    {
        GameObjectToEnable.SetActive(true);
    }

}
