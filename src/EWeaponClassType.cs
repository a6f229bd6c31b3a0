/// <summary>
/// Serialized in weapon data only; no member is named by the code.
/// </summary>
public enum EWeaponClassType
{
}
