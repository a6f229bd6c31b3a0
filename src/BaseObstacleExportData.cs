/*
 * Extends the base export with three collision flags, each true by default, exposed as read-only
 * properties and appended after the base fields.
 */
using UnityEngine;

public class BaseObstacleExportData : BaseExportData
{
	[SerializeField] protected bool isCollideWithZombies = true;
	[SerializeField] protected bool isCollideWithPlayers = true;
	[SerializeField] protected bool isCollideWithShells = true;	
	
	public bool IsCollideWithZombies { get { return isCollideWithZombies; } }
	
	public bool IsCollideWithPlayers { get { return isCollideWithPlayers; } }
	
	public bool IsCollideWithShells { get { return isCollideWithShells; } }

	public override JSONObject GetJsonObject()
	{
		JSONObject obstacleObject = base.GetJsonObject();				
		
		// bool.ToString writes "True" or "False" as strings, so readers must parse text rather
		// than JSON booleans.
		obstacleObject.AddField("isCollideWithZombies", isCollideWithZombies.ToString());
		obstacleObject.AddField("isCollideWithPlayers", isCollideWithPlayers.ToString());
		obstacleObject.AddField("isCollideWithShells", isCollideWithShells.ToString());
			
        return obstacleObject;
	}
}
