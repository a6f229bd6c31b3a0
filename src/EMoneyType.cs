/// <summary>
/// SOFT is 1 and HARD is 2 (reward entity types and product data compare the numbers). The name
/// forms sprite names and pickup prefab paths.
/// </summary>
public enum EMoneyType
{
	Undefined = 0,
	SOFT = 1,
	HARD = 2
}
