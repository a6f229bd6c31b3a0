/// <summary>
/// Game world object that carries exported obstacle data for subclasses.
/// </summary>
public class BaseObstacleController : GameWorldObjectController
{
	#region Field

	public BaseObstacleExportData baseObstacleExportData;

	#endregion
}
