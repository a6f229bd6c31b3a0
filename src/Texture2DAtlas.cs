using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A texture atlas drawn through one material: named images and their uv rects in it.
/// </summary>
public class Texture2DAtlas : MonoBehaviour
{
	[Serializable]
	public class AtlasImage
	{
		public string name = string.Empty;
		public Rect uvRect = new Rect(0f, 0f, 0f, 0f);
	}

	[SerializeField]
	protected Material atlasMaterial;

	[SerializeField]
	protected List<AtlasImage> images = new List<AtlasImage>();

	public Material AtlasMaterial
	{
		get
		{
			return atlasMaterial;
		}
	}

	/// <summary>
	/// An unknown name gives an empty rect, which the texture helpers treat as nothing to show.
	/// </summary>
	public Rect GetRect(string imageName)
	{
		AtlasImage image = images.Find(i => i.name == imageName);
		return image != null ? image.uvRect : new Rect(0f, 0f, 0f, 0f);
	}
}
