/*
 * Shows the chosen customization for one slot, either by swapping this renderer's texture or by
 * replacing all child objects with a new prefab instance. Start and UpdateChild read the choice
 * for PositionType from saved settings, and the inspector button applies the PartId typed into the
 * inspector. All of these go through UpdateChildDo, which does nothing when the id matches the one
 * it last applied.
 */
using UnityEngine;

public class CustomizablePart : MonoBehaviour
{
	public CustomizablePosition PositionType;
	public Customizables PartId;
	private Customizables LastPartId;
	public bool SwitchTextureOnly;

	[InspectorButton("UpdateChildBtn")]
	public string UpdButton;

	// Use this for initialization
	void Start()
	{
		UpdateChild();
	}

	void UpdateChildBtn()
	{
		UpdateChildDo(PartId);
	}

	public void UpdateChild()
	{
		UpdateChildDo(Dependencies.Get<Persistent>().SavedData.CustomizeSettings.GetSetting(PositionType));
	}

	private void UpdateChildDo(Customizables partId)
	{
		PartId = partId;
		if (LastPartId == PartId)
			return;
		LastPartId = PartId;

		if (SwitchTextureOnly)
		{
			CustomizeTextureMap textures = Dependencies.Get<CustomizeTextureMap>();
			Texture tex = textures.Get(PartId);
			// The renderer is hidden when no texture is mapped for this id, and shown again once
			// one is.
			GetComponent<Renderer>().enabled = tex != null;
			if (tex == null)
				return;
			GetComponent<Renderer>().material.mainTexture = tex;
		}
		else
		{
			// Old children are removed before the prefab lookup, so an id with no prefab leaves
			// the slot empty.
			for (int i = transform.childCount - 1; i >= 0; --i)
				Destroy(transform.GetChild(i).gameObject);

			CustomizeMap prefabs = Dependencies.Get<CustomizeMap>();
			if (prefabs.Get(PartId) == null)
				return;
			GameObject obj = (GameObject)Instantiate(prefabs.Get(PartId));
			// Passing false keeps the prefab's local position and rotation relative to this slot.
			obj.transform.SetParent(transform, false);
		}
	}
}
