/*
 * Centers this object's widgets on its parent in both edit and play mode. Each pass first
 * refreshes child anchors and resizers that run every frame, then measures the combined bounds of
 * the active child widgets relative to the parent. It then moves this object so that the center
 * lands on the origin plus the offsets. With runOnlyOnce set, the component disables itself after
 * its first pass in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAlignemt2D : CachedMonoBehaviour
{
	public float offsetX;

	public float offsetY;

	public bool runOnlyOnce = true;

	

	public void Update()
	{
		foreach(UIAnchor anchor in GetComponentsInChildren<UIAnchor>(true))
		{
			if(!anchor.runOnlyOnce)
				anchor.Update();
		}
		
		foreach(UIWidgetResize widgetResize in GetComponentsInChildren<UIWidgetResize>(true))
		{
			if(!widgetResize.runOnlyOnce)	
				widgetResize.Update();
		}

		if(CachedTransform.parent != null)
		{
			Bounds bounds = new Bounds();

			// Enabled axes are zeroed before measuring, so the previous shift does not feed into
			// the new bounds.
			CachedTransform.localPosition = new Vector2(alingmentX?0:CachedTransform.localPosition.x, alingmenty?0:CachedTransform.localPosition.y);

			foreach(UIWidget widget in GetComponentsInChildren<UIWidget>(false))
			{
				Bounds w_bounds = widget.CalculateBounds(CachedTransform.parent);


				Vector2 min = bounds.min;
				Vector2 max = bounds.max;
				
				// While the bounds still have zero size on an axis, the widget's extent replaces
				// them; after that, each widget can only widen them.
				if (bounds.size.x == 0f || w_bounds.min.x < min.x)
					min.x = w_bounds.min.x;
				if (bounds.size.y == 0f || w_bounds.min.y < min.y)
					min.y = w_bounds.min.y;
				
				if (bounds.size.x == 0f || w_bounds.max.x > max.x)
					max.x = w_bounds.max.x;
				if (bounds.size.y == 0f || w_bounds.max.y > max.y)
					max.y = w_bounds.max.y;
				
				bounds.min = min;
				bounds.max = max;
			}

			// offsetX is added but offsetY is subtracted, so a positive offsetY moves the content
			// down.
			CachedTransform.localPosition = new Vector2(alingmentX?-bounds.center.x + offsetX:CachedTransform.localPosition.x, alingmenty?-bounds.center.y - offsetY:CachedTransform.localPosition.y);
		}
	
		if(runOnlyOnce && Application.isPlaying)
			enabled =false;
	}

	public bool alingmentX = true;

	public bool alingmenty = true;
}
