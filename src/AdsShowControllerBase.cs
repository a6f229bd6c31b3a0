/*
 * Base for ad-show gates that keeps the ad type and list index and builds a per-instance storage
 * key from them.
 */
using UnityEngine;
using System;

public abstract class AdsShowControllerBase
{
	public int listIndex;
	protected EAdType type;

	protected AdsShowControllerBase(AdsShowSettings settings, int index)
	{
		this.type = settings.type;
		this.listIndex = index;
	}
	public EAdType Type{
		get{ return type; }
	}
	public abstract bool CanShowAd();

	public abstract void IncrementViews();

	public abstract void ResetViews();

	protected string uniqPrefsKey {
		// For example, type 2 with index 3 gives "23".
		get{ return ((int)type).ToString() + listIndex; }
	}
}
