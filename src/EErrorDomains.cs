/// <summary>
/// Where an Error comes from. In APPLICATION_LOGIC the codes are ESFSErrorCodes.
/// </summary>
public enum EErrorDomains
{
	APPLICATION_LOGIC = 0,
	CLIENT = 1,
	// REST errors.
	REST = 2
}
