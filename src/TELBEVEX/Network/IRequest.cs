namespace TELBEVEX.Network
{
	/// <summary>
	/// A queued REST call that RestAPICore starts and may stop before it answers.
	/// </summary>
	public interface IRequest
	{
		void Execute();
		void Stop();
	}
}
