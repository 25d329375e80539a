using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class PalletTarget : MonoBehaviour 
{
	public Material InactiveMaterial;
	public Material ActiveMaterial;

	private MeshRenderer[] meshRenders;

	// Use this for initialization
	void Start()
	{
		meshRenders = GetComponentsInChildren<MeshRenderer>();
	}
	
	/// <summary>
	/// Swaps materials only when the first renderer's material differs, which avoids reassigning
	/// every call.
	/// </summary>
	public void PalletInRange(bool inRange)
	{
		// Compared by sharedMaterial: reading .material would create a per-renderer instance that
		// never matches the asset.
		if (inRange && meshRenders[0].sharedMaterial != ActiveMaterial)
		{
			foreach (var meshRender in meshRenders)
				meshRender.material = ActiveMaterial;
		}
		else if (!inRange && meshRenders[0].sharedMaterial != InactiveMaterial)
		{
			foreach (var meshRender in meshRenders)
				meshRender.material = InactiveMaterial;
		}
	}
}
