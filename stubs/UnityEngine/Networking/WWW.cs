// Stand-in for the Unity engine: WWW and WWWForm (a real HTTP request, polled per frame; `yield return www` waits for it).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				result["Content-Type"] = "application/x-www-form-urlencoded";
				return result;
			}
		}

		/// <summary>The fields url-encoded: name=value&amp;name=value.</summary>
		public byte[] data
		{
			get
			{
				StringBuilder text = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in m_Fields)
				{
					if (text.Length > 0)
					{
						text.Append('&');
					}
					text.Append(Escape(pair.Key)).Append('=').Append(Escape(pair.Value));
				}
				return Encoding.UTF8.GetBytes(text.ToString());
			}
		}

		internal static string Escape(string text)
		{
			return HttpUtility.UrlEncode(text, Encoding.UTF8);
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly Task<WebResult> m_Task;
		WebResult m_Result;

		#region Construction

		public WWW(string url) : this(url, null, null, "GET")
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, "POST")
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null, "POST")
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, "POST")
		{
		}

		WWW(string url, byte[] postData, Dictionary<string, string> headers, string method)
		{
			this.url = url;
			m_Task = WebTransport.Send(method, url, postData, headers, 0, m_Cancel);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public static string EscapeURL(string s)
		{
			return WWWForm.Escape(s);
		}

		public static string UnEscapeURL(string s)
		{
			return HttpUtility.UrlDecode(s, Encoding.UTF8);
		}

		#endregion

		public string url { get; private set; }

		public override bool keepWaiting { get { return !isDone; } }

		public bool isDone
		{
			get
			{
				if (m_Result == null && m_Task.IsCompleted)
				{
					m_Result = m_Task.Result;
				}
				return m_Result != null;
			}
		}

		public float progress { get { return isDone ? 1f : 0f; } }

		/// <summary>Null on success; the transport error, or the status ("404 Not Found") for an HTTP error.</summary>
		public string error
		{
			get
			{
				if (!isDone)
				{
					return null;
				}
				if (m_Result.transportError != null)
				{
					return m_Result.transportError;
				}
				if (m_Result.responseCode >= 400)
				{
					int space = m_Result.statusLine.IndexOf(' ');
					return space >= 0 ? m_Result.statusLine.Substring(space + 1) : m_Result.statusLine;
				}
				return null;
			}
		}

		public byte[] bytes { get { return isDone ? m_Result.body : new byte[0]; } }

		public string text { get { return isDone ? WebTransport.DecodeText(m_Result.body) : string.Empty; } }

		public Dictionary<string, string> responseHeaders
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				if (isDone && m_Result.responseCode > 0)
				{
					result["STATUS"] = m_Result.statusLine;
					foreach (KeyValuePair<string, string> header in m_Result.headers)
					{
						result[header.Key.ToUpperInvariant()] = header.Value;
					}
				}
				return result;
			}
		}

		/// <summary>No bundle can be read here.</summary>
		public AssetBundle assetBundle { get { return null; } }

		public void Dispose()
		{
			if (!isDone)
			{
				m_Cancel.Cancel();
			}
		}
	}
}
