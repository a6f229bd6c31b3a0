/// <summary>
/// Where an Error comes from. In APPLICATION_LOGIC the codes are ESFSErrorCodes.
/// </summary>
public enum EErrorDomains
{
	APPLICATION_LOGIC = 0,
	CLIENT = 1,
	// REST errors; ScreenUIManager passes this domain as the literal 2.
	REST = 2
}
