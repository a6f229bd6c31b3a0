// Stand-in for Prime31's JSON string extensions.
using System.Collections.Generic;
using SdkStandIns;

namespace Prime31
{
	public static class JsonExtensions
	{
		/// <summary>
		/// The JSON object in the text, or null when the text is not a JSON object.
		/// </summary>
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			return SdkJson.Parse(json) as Dictionary<string, object>;
		}
	}
}
