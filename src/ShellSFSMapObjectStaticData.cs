/*
 * Shell data: the base map object fields plus distance, X and Y offsets and speed floats. They are
 * read after the base fields without presence checks and exposed only through read-only
 * properties.
 */
using Sfs2X.Entities.Data;

public class ShellSFSMapObjectStaticData : BaseSFSMapObjectStaticData, ISFSSetupable
{
	protected float distance;

	protected float offsetX;

	protected float offsetY;

	protected float speed;

	public float Distance
	{
		get
		{
			return distance;
		}
	}

	public float OffsetX
	{
		get
		{
			return offsetX;
		}
	}

	public float OffsetY
	{
		get
		{
			return offsetY;
		}
	}

	public float Speed
	{
		get
		{
			return speed;
		}
	}

	public override void SetupWithSFSObject(SFSObject data)
	{
		base.SetupWithSFSObject(data);
		distance = data.GetFloat("distance");
		offsetX = data.GetFloat("offsetX");
		offsetY = data.GetFloat("offsetY");
		speed = data.GetFloat("speed");
	}
}
