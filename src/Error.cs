/// <summary>
/// An error with the domain it comes from (EErrorDomains), its code within that domain and a
/// message.
/// </summary>
public class Error
{
	public int domain;
	public int code;
	public string message;

	public Error(int domain, int code, string message)
	{
		this.domain = domain;
		this.code = code;
		this.message = message;
	}
}
