// Stand-in for the Facebook SDK: the results its calls hand to their callbacks.
using System.Collections.Generic;
using SdkStandIns;

namespace Facebook.Unity
{
	/// <summary>
	/// Unlike the Facebook SDK's IResult, this one has no Cancelled flag. A cancelled request shows
	/// only as a "cancelled" entry in ResultDictionary.
	/// </summary>
	public interface IResult
	{
		string Error { get; }

		IDictionary<string, object> ResultDictionary { get; }

		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	/// <summary>
	/// The raw JSON of a result and the dictionary read from it.
	/// </summary>
	public class ResultContainer
	{
		public ResultContainer(string result)
		{
			RawResult = result;
			ResultDictionary = SdkJson.Parse(result) as Dictionary<string, object>;
		}

		public string RawResult { get; private set; }

		public IDictionary<string, object> ResultDictionary { get; private set; }
	}

	public abstract class ResultBase : IResult
	{
		internal ResultBase(ResultContainer resultContainer)
		{
			RawResult = resultContainer.RawResult;
			ResultDictionary = resultContainer.ResultDictionary;
			if (ResultDictionary != null)
			{
				object value;
				if (ResultDictionary.TryGetValue("error", out value) && value != null)
				{
					Error = value.ToString();
				}
			}
		}

		public string Error { get; private set; }

		public IDictionary<string, object> ResultDictionary { get; private set; }

		public string RawResult { get; private set; }

		public override string ToString()
		{
			return GetType().Name + " " + RawResult;
		}
	}

	public class LoginResult : ResultBase, ILoginResult
	{
		public LoginResult(ResultContainer resultContainer) : base(resultContainer)
		{
		}
	}

	public class GraphResult : ResultBase, IGraphResult
	{
		public GraphResult(ResultContainer resultContainer) : base(resultContainer)
		{
		}
	}

	public class AppRequestResult : ResultBase, IAppRequestResult
	{
		public AppRequestResult(ResultContainer resultContainer) : base(resultContainer)
		{
		}
	}
}
