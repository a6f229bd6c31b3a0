/// <summary>
/// Arrives as "type" on the wire; the name forms prefab paths
/// "Prefabs/GameWorldObjects/&lt;type&gt;/&lt;type&gt;_&lt;id&gt;". Undefined is 0, the value of an unset field.
/// </summary>
public enum EObjectType
{
	Undefined = 0,
	PLAYER = 1,
	SHELL = 2,
	WEAPON = 3,
	OBSTACLE = 4,
	PICKUP = 5,
	ENVIRONMENT = 6
}
