/*
 * Weapon data: adds magazine size and shoot and reload cooldowns, read from the magazine,
 * shootTime and reloadingTime keys after the base fields.
 */
using Sfs2X.Entities.Data;

public class WeaponSFSMapObjectStaticData : BaseSFSMapObjectStaticData, ISFSSetupable
{
	public int magazineSize = int.MaxValue;

	public int shootCooldown = -1;

	public int reloadCooldown = -1;

	public override void SetupWithSFSObject(SFSObject data)
	{
		base.SetupWithSFSObject(data);
		magazineSize = data.GetInt("magazine");
		shootCooldown = data.GetInt("shootTime");
		reloadCooldown = data.GetInt("reloadingTime");
	}
}
