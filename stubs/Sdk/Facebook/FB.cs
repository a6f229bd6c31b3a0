// Stand-in for the Facebook SDK: sign-in as a local test user, the graph call /me, app requests and app events.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;
using SdkStandIns;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// Init succeeds; login signs in as the test user GAME_FB_USER_ID / GAME_FB_USER_NAME (defaults 100001 /
	/// Test User); callbacks come on the next frame. Every call logs what it is asked.
	/// </summary>
	public static class FB
	{
		private const string DefaultUserId = "100001";
		private const string DefaultUserName = "Test User";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		#region Init and login

		/// <summary>
		/// The app id and platform setup are not read, so init always succeeds on the next frame;
		/// onHideUnity and authResponse are ignored.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			Debug.Log("FB: Init");
			SdkDriver.Later(() =>
			{
				IsInitialized = true;
				Debug.Log("FB: initialized");
				if (onInitComplete != null)
				{
					onInitComplete();
				}
			});
		}

		/// <summary>
		/// No login dialog is shown, so the user cannot decline as in the real SDK: every asked
		/// permission is granted at once, with a random 40-hex-digit token.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			List<string> granted = permissions != null ? new List<string>(permissions) : new List<string>();
			Debug.Log("FB: LogInWithReadPermissions(" + string.Join(", ", granted) + ")");
			SdkDriver.Later(() =>
			{
				string userId = UserId;
				AccessToken.CurrentAccessToken = new AccessToken(RandomNumberGenerator.GetHexString(40, true), userId, granted);
				Debug.Log("FB: logged in as " + userId + " (" + UserName + ")");

				string raw = ToJson(new Dictionary<string, object>
				{
					{ "user_id", userId },
					{ "access_token", AccessToken.CurrentAccessToken.TokenString },
					{ "granted_permissions", string.Join(",", granted) },
				});
				if (callback != null)
				{
					callback(new LoginResult(new ResultContainer(raw)));
				}
			});
		}

		public static void LogOut()
		{
			Debug.Log("FB: LogOut");
			AccessToken.CurrentAccessToken = null;
		}

		#endregion

		#region Graph API

		/// <summary>
		/// Answers /me with the test user's id and the asked fields among name, first_name and last_name.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Debug.Log("FB: API(" + query + ", " + method + ")");
			SdkDriver.Later(() =>
			{
				string raw = AnswerGraph(query, method);
				Debug.Log("FB: API(" + query + ") answers " + raw);
				if (callback != null)
				{
					callback(new GraphResult(new ResultContainer(raw)));
				}
			});
		}

		/// <summary>
		/// Only GET /me is answered; any other path or method gets an error result.
		/// </summary>
		private static string AnswerGraph(string query, HttpMethod method)
		{
			int queryStart = query.IndexOf('?');
			string path = (queryStart < 0 ? query : query.Substring(0, queryStart)).TrimStart('/');
			if (path != "me" || method != HttpMethod.GET)
			{
				return ToJson(new Dictionary<string, object> { { "error", "Unsupported request: " + method + " " + query } });
			}
			if (!IsLoggedIn)
			{
				return ToJson(new Dictionary<string, object> { { "error", "An active access token must be used to query information about the current user." } });
			}

			string name = UserName;
			int space = name.IndexOf(' ');
			Dictionary<string, string> known = new Dictionary<string, string>
			{
				{ "id", AccessToken.CurrentAccessToken.UserId },
				{ "name", name },
				{ "first_name", space < 0 ? name : name.Substring(0, space) },
				{ "last_name", space < 0 ? string.Empty : name.Substring(space + 1) },
			};

			List<string> fields = new List<string> { "name" };
			if (queryStart >= 0)
			{
				foreach (string parameter in query.Substring(queryStart + 1).Split('&'))
				{
					if (parameter.StartsWith("fields="))
					{
						fields = new List<string>(Uri.UnescapeDataString(parameter.Substring("fields=".Length)).Split(','));
					}
				}
			}

			Dictionary<string, object> answer = new Dictionary<string, object>();
			foreach (string field in fields)
			{
				if (known.ContainsKey(field))
				{
					answer[field] = known[field];
				}
			}
			answer["id"] = known["id"];
			return ToJson(answer);
		}

		#endregion

		#region App requests

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Debug.Log("FB: AppRequest(\"" + message + "\")");
			AnswerAppRequest(callback);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Debug.Log("FB: AppRequest(\"" + message + "\", " + actionType + ", " + objectId + ")");
			AnswerAppRequest(callback);
		}

		/// <summary>
		/// The test user has no friends to pick, so the request dialog reports cancelled.
		/// </summary>
		private static void AnswerAppRequest(FacebookDelegate<IAppRequestResult> callback)
		{
			SdkDriver.Later(() =>
			{
				if (callback != null)
				{
					callback(new AppRequestResult(new ResultContainer(ToJson(new Dictionary<string, object> { { "cancelled", true } }))));
				}
			});
		}

		#endregion

		#region App events

		/// <summary>
		/// App events are only logged here and not sent to Facebook.
		/// </summary>
		public static void ActivateApp()
		{
			Debug.Log("FB: ActivateApp");
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			string details = string.Empty;
			if (parameters != null)
			{
				foreach (KeyValuePair<string, object> parameter in parameters)
				{
					details += ", " + parameter.Key + "=" + parameter.Value;
				}
			}
			Debug.Log("FB: LogPurchase(" + logPurchase + " " + currency + details + ")");
		}

		#endregion

		#region Test user

		private static string UserId
		{
			get { return Setting("GAME_FB_USER_ID", DefaultUserId); }
		}

		private static string UserName
		{
			get { return Setting("GAME_FB_USER_NAME", DefaultUserName); }
		}

		private static string Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		private static string ToJson(Dictionary<string, object> value)
		{
			return JsonSerializer.Serialize(value);
		}

		#endregion
	}
}
