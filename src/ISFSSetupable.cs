using Sfs2X.Entities.Data;

/// <summary>
/// Something set up from the data the game server sends (map objects, the world, the camera).
/// </summary>
public interface ISFSSetupable
{
	void SetupWithSFSObject(SFSObject sfsObject);
}
