/*
 * Tints every UIWidget under this object except labels, changing only the color channels and
 * keeping each widget's own alpha. Begin reads the start color from the first such widget and
 * disables the active child colliders for the duration. OnUpdate turns those colliders back on
 * when the tween finishes. A non-positive duration applies the final color immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMultiColorTween : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	
	private List<UIWidget> mWidgets = new List<UIWidget>();
	
	/// <summary>
	/// Tween's current value.
	/// </summary>

	public Color color 
	{
		get
		{
			if ((mWidgets == null) || (mWidgets.Count == 0)) RefreshWidgetsList();
			// Falls back to white when there are no non-label widgets, and Begin then uses white
			// as its start color.
			return ( mWidgets.Count > 0 ) ? mWidgets[0].color : Color.white;
		}
		set
		{	
			if ((mWidgets == null) || (mWidgets.Count == 0)) RefreshWidgetsList();
			foreach ( UIWidget lWidget in mWidgets ) 	
			{
				// Alpha is saved and restored around the assignment, so the alpha in the tweened
				// color never overwrites a widget's own transparency.
				float alpha = lWidget.alpha;
				lWidget.color = value;
				lWidget.alpha = alpha;
			}
		}
	}

	protected void OnEnable()
	{
		RefreshWidgetsList();
	}

	protected void RefreshWidgetsList()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		mWidgets = new List<UIWidget>();
		foreach ( UIWidget lWidget in widgets )
		{
			// Labels are excluded, so text keeps its color.
			if(!(lWidget is UILabel))
			{	mWidgets.Add ( lWidget );	}
		}
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);

		if (isFinished)
		{
			BoxCollider[] collidersList = GetComponentsInChildren<BoxCollider>();
			foreach(BoxCollider collider in collidersList)
			{
				collider.enabled = true;
			}
		}
	}

	public static UIMultiColorTween Begin (GameObject go, float duration, Color color)
	{
		UIMultiColorTween comp = UITweener.Begin<UIMultiColorTween>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		
		BoxCollider[] collidersList = go.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider collider in collidersList)
		{
			collider.enabled = false;
		}
		
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
