/*
 * Reads obstacle data like the base class, then sets isStatic only from an optional isStatic key,
 * defaulting to false.
 */
using Sfs2X.Entities.Data;

public class BaseObstacleSFSMapObjectStaticData : BaseSFSMapObjectStaticData, ISFSSetupable
{
	public override void SetupWithSFSObject(SFSObject data)
	{
		base.SetupWithSFSObject(data);
		isStatic = ((!data.ContainsKey("isStatic")) ? false : data.GetBool("isStatic"));
	}
}
