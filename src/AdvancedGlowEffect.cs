/*
 * For each MeshRenderer under Target, except those named SkipName, this makes a clone of its
 * object and removes the clone's children. It then gives the clone EffectMaterial and AssignLayer,
 * and parents it under this object, keeping its local position, rotation and scale.
 */
using UnityEngine;

public class AdvancedGlowEffect : MonoBehaviour
{
	public string SkipName;
	public Transform Target;
	public Material EffectMaterial;
	public LayerMask AssignLayer;

	void Start()
	{
		var items = Target.GetComponentsInChildren<MeshRenderer>();
		foreach (var item in items)
		{
			if (item.gameObject.name == SkipName)
				continue;
			GameObject child = GameObject.Instantiate(item.gameObject);
			// Meshes below this one get copies of their own.
			foreach (Transform grandChild in child.transform)
				Destroy(grandChild.gameObject);
			child.GetComponent<MeshRenderer>().material = EffectMaterial;
			// Turns the mask into a layer index, which assumes one bit is set: a value of 256
			// gives Log2 = 8.
			child.layer = (int)Mathf.Log(AssignLayer.value, 2);
			child.transform.SetParent(transform, false);
		}
	}
}
