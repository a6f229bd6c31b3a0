/*
 * Initialises pack offer data on Start and exposes inspector context-menu actions to re-run it,
 * clear offer prefs or fake a game end.
 */
using SyvaNix.Common;
using UnityEngine;

public class TestOffers : MonoBehaviour
{
	void Start ()
	{
		InitOffers ();
	}
	
	[ContextMenu ("InitData")]
	public void InitOffers ()
	{
		PackOfferData.Instance.Init ();
	}
	
	[ContextMenu ("Send EndGame")]
	public void SendEndGame ()
	{
		MessageSystem.SendValueMessage (new OnGameEndedMessage { type = EGameModeType.KillingTram });
	}
	
	[ContextMenu ("Clear prefs about offers")]
	public void ClearOffersPrefs ()
	{
		PackOfferData.Instance.ClearOffersPrefs ();
	}
}
