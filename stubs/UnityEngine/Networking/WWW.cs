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

		WWW(string url, byte[] postData, Dictionary<string, string> headers, string method)
		{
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

		#endregion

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

		public string text { get { return isDone ? WebTransport.DecodeText(m_Result.body) : string.Empty; } }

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
