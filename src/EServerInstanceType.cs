/// <summary>
/// The server instance the client talks to; stored as an int in the "srv" pref. Local also means
/// "keep the current type" to ConnectionConfigManager.Setup; MANUAL has no preset and uses the
/// manual config.
/// </summary>
public enum EServerInstanceType
{
	Local = 0,
	Principal = 1,
	DEVELOP = 2,
	MANUAL = 3,
	DEFAULT = 4
}
