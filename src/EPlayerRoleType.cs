/// <summary>
/// Arrives as "r" on the wire; the name forms "Prefabs/UI/Units3dIcons/&lt;role&gt;_&lt;n&gt;".
/// </summary>
public enum EPlayerRoleType
{
	Undefined = 0,
	WOMAN = 1,
	Zombie = 2
}
