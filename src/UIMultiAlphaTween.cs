/*
 * Fades every UIWidget under this object, inactive ones included, as a group. Begin starts the
 * tween from the first widget's current alpha and disables the active child BoxColliders. OnUpdate
 * turns them back on when the tween finishes, which blocks input during the fade. The widget list
 * is rebuilt on enable and whenever it is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMultiAlphaTween : UITweener 
{
	public float from = 1.0f;
	public float to = 1.0f;
	
	private List<UIWidget> mWidgets = new List<UIWidget>();
	
	/// <summary>
	/// Tween's current value.
	/// </summary>
	public float alpha
	{
		get
		{
			if ((mWidgets == null) || (mWidgets.Count == 0)) RefreshWidgetsList();
			// With no widgets, the reported alpha is 1, which Begin then uses as the start value.
			return ( mWidgets.Count > 0 ) ? mWidgets[0].alpha : 1.0f;
		}
		set
		{	
			if ((mWidgets == null) || (mWidgets.Count == 0)) RefreshWidgetsList();
			foreach ( UIWidget lWidget in mWidgets )
			{
				lWidget.alpha = value;
			}
		}
	}

	protected void OnEnable()
	{
		RefreshWidgetsList();
	}

	protected void RefreshWidgetsList()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget> ( true );
		mWidgets = new List<UIWidget>();
		foreach ( UIWidget lWidget in widgets )
		{
			mWidgets.Add ( lWidget );
		}
	}
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
		
		if (isFinished)
		{
			// Without the true argument, only colliders on active objects are found.
			BoxCollider[] collidersList = GetComponentsInChildren<BoxCollider>();
			foreach(BoxCollider collider in collidersList)
			{
				collider.enabled = true;
			}
		}
	}

	public static UIMultiAlphaTween Begin (GameObject go, float duration, float alpha)
	{
		UIMultiAlphaTween comp = UITweener.Begin<UIMultiAlphaTween>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		
		BoxCollider[] collidersList = go.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider collider in collidersList)
		{
			collider.enabled = false;
		}
		
		// A non-positive duration jumps straight to the end value. Because Sample runs as
		// finished, OnUpdate also turns the colliders back on.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}	
}
