/*
 * Base for lists that show 3D models over UI cells. Subclasses fill modelsTransforms, and
 * Set3dModelsScale rescales each stored model, skipping destroyed ones.
 */
using System.Collections.Generic;
using UnityEngine;


using Extensions;


public class Container3dModelsUIController : CachedMonoBehaviour
{

	[SerializeField]
	protected UIGridExt grid;
	[SerializeField]
	protected UIScrollView uiScrollView;
	[SerializeField]
	protected GameObject models3dGroup;
	[SerializeField]
	protected UILabel titleUILabel;


	protected List<Transform> modelsTransforms = new List<Transform>();


	public void Set3dModelsScale(Vector3 modelScale)
	{
		for (int i = 0; i < modelsTransforms.Count; i++)
		{
			if (modelsTransforms[i])
			{
				modelsTransforms[i].localScale = modelScale;
			}
		}
	}


}
