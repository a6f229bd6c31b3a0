/// <summary>
/// Arrives as "et" on the wire; the name forms "FX/&lt;type&gt;ExplosionFX".
/// </summary>
public enum EExplosionType
{
	Undefined = 0,
	Small = 1
}
