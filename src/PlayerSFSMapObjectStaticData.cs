/*
 * Player data: the base map object fields plus a baseStamina integer, read without a presence
 * check.
 */
using Sfs2X.Entities.Data;

public class PlayerSFSMapObjectStaticData : BaseSFSMapObjectStaticData, ISFSSetupable
{
	public int baseStamina;

	public override void SetupWithSFSObject(SFSObject data)
	{
		base.SetupWithSFSObject(data);
		baseStamina = data.GetInt("baseStamina");
	}
}
