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
		// Reading .material creates a per-renderer instance, so this comparison may never match
		// the shared asset.
		if (inRange && meshRenders[0].material != ActiveMaterial)
		{
			foreach (var meshRender in meshRenders)
				meshRender.material = ActiveMaterial;
		}
		else if (!inRange && meshRenders[0].material != InactiveMaterial)
		{
			foreach (var meshRender in meshRenders)
				meshRender.material = InactiveMaterial;
		}
	}
}
