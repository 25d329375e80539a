/*
 * On Start, lights this mesh from the probes at the first object tagged Tag.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SetLightprobeTransform : MonoBehaviour {

    public string Tag = "Player";

    void Start()
    {
        GetComponent<MeshRenderer>().probeAnchor = GameObject.FindGameObjectWithTag(Tag).transform;
    }
}
