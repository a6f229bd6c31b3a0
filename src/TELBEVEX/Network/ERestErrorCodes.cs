namespace TELBEVEX.Network
{
	/// <summary>
	/// The code of a REST error: the "code" of the backend's error reply, the HTTP status of a reply
	/// without one, or one of RestRequest's own 999x codes for calls that got no usable reply.
	/// None is success.
	/// </summary>
	public enum ERestErrorCodes
	{
		None = 0,

		// Authorization.
		OAuth2Error = 12,
		InvalidTokenError = 13,

		// HTTP statuses of replies without an error body.
		InvalidRequestError = 400,
		AuthenticationError = 401,
		AccessDeniedError = 403,
		NotFoundError = 404,
		InternalServerError = 500,

		// Accounts.
		AccountNotFoundError = 1000,
		AccountCreationError = 1001,
		AccountUpdateError = 1002,
		FacebookIDAlreadyExistsError = 1003,

		// Storage.
		SQLError = 1100,

		// RestRequest's own codes.
		CannotConnectToDestinationHostError = 9993,
		CannotResolveDestinationHostError = 9994,
		NoInternetConnection = 9995,
		CannotParseResponseDataError = 9996,
		RequestTimeoutError = 9997,
		UrlIsNotValidError = 9998,
		WebRequestError = 9999
	}
}
