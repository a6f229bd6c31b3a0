/*
 * Sizes the target widget to the bounds of the content transform's widgets, rounded up. Before
 * measuring, it refreshes anchors under content and UIAlignemt2D components under this object that
 * run every frame. Nothing happens until both target and content are set, and with runOnlyOnce the
 * component disables itself after one pass in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIWidgetResize : MonoBehaviour {

	public UIWidget target;
	
	public Transform content;

	public bool runOnlyOnce = true;

	// Update is called once per frame
	public void Update () 
	{
		if (target != null && content != null) 
		{
			foreach(UIAnchor anchor in content.GetComponentsInChildren<UIAnchor>(true))
			{
				if(!anchor.runOnlyOnce)
					anchor.Update();
			}

			foreach(UIAlignemt2D alingment in gameObject.GetComponentsInChildren<UIAlignemt2D>(true))
			{
				if(!alingment.runOnlyOnce)	
					alingment.Update();
			}

			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(content, false);
			
			// CeilToInt rounds up, so bounds of 10.2 by 4.0 give a size of 11 by 4.
			target.width = Mathf.CeilToInt(bounds.size.x);
			target.height = Mathf.CeilToInt(bounds.size.y);

			if(runOnlyOnce && Application.isPlaying)
				enabled =false;
		}
	}
}
