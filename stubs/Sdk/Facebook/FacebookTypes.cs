// Stand-in for the Facebook SDK: its delegates and enums.
namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
	}

	public enum OGActionType
	{
		SEND,
	}
}
