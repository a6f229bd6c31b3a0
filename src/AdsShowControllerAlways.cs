/*
 * Ad gate with no limit: every check permits an ad, and no view count is kept.
 */
using UnityEngine;

public class AdsShowControllerAlways : AdsShowControllerBase
{
	public AdsShowControllerAlways(AdsShowSettings settings, int index): base(settings, index)
	{
		
	}

	public override bool CanShowAd()
	{
		return true;
	}
	public override void IncrementViews(){}

	public override void ResetViews(){}
}
