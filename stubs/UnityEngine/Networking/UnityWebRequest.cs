// Stand-in for the Unity engine: UnityWebRequest with its upload and download handlers (a real HTTP request, polled per frame).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	#region Handlers

	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }

		public string contentType { get; set; }

		public void Dispose()
		{
		}
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			m_Data = data;
			contentType = "application/octet-stream";
		}
	}

	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;

		public string text { get { return m_Data != null ? WebTransport.DecodeText(m_Data) : null; } }

		public void Dispose()
		{
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	#endregion

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }

		public override bool isDone { get { return webRequest.isDone; } }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";

		CancellationTokenSource m_Cancel;
		Task<WebResult> m_Task;
		WebResult m_Result;
		bool m_Aborted;

		#region Construction

		public UnityWebRequest()
		{
			method = kHttpVerbGET;
		}

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		#endregion

		#region Settings

		public string url { get; set; }
		public string method { get; set; }

		/// <summary>Seconds; 0 waits for ever.</summary>
		public int timeout { get; set; }

		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }

		#endregion

		#region Sending

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// A repeat call, or a call after Abort, sends nothing and only returns a new operation
			// on this request; Unity throws InvalidOperationException when a request is sent a
			// second time.
			if (m_Task == null && !m_Aborted)
			{
				Dictionary<string, string> headers = new Dictionary<string, string>();
				byte[] body = null;
				if (uploadHandler != null && uploadHandler.data != null)
				{
					body = uploadHandler.data;
					headers["Content-Type"] = uploadHandler.contentType ?? "application/octet-stream";
				}
				m_Cancel = new CancellationTokenSource();
				m_Task = WebTransport.Send(method, url, body, headers, timeout, m_Cancel);
			}
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}

		public AsyncOperation Send()
		{
			return SendWebRequest();
		}

		public void Abort()
		{
			if (!Poll())
			{
				m_Aborted = true;
				if (m_Cancel != null)
				{
					m_Cancel.Cancel();
				}
				m_Result = new WebResult { transportError = "Request aborted" };
			}
		}

		public void Dispose()
		{
			Abort();
			if (m_Cancel != null)
			{
				m_Cancel.Dispose();
				m_Cancel = null;
			}
		}

		/// <summary>Takes the reply over on the calling (main) thread once the transfer has ended.</summary>
		bool Poll()
		{
			if (m_Result != null)
			{
				return true;
			}
			if (m_Task == null || !m_Task.IsCompleted)
			{
				return false;
			}
			m_Result = m_Task.Result;
			// Only here does the body reach downloadHandler, so its text stays null until isDone,
			// isNetworkError, error or responseCode is read after the transfer has ended; in Unity
			// the handler holds the body once the request is done, with no such read.
			if (downloadHandler != null)
			{
				downloadHandler.m_Data = m_Result.body;
			}
			return true;
		}

		#endregion

		#region Result

		public bool isDone { get { return Poll(); } }

		public bool isNetworkError { get { return Poll() && m_Result.transportError != null; } }

		public bool isError { get { return isNetworkError; } }

		public long responseCode { get { return Poll() ? m_Result.responseCode : -1; } }

		public string error
		{
			get
			{
				if (!Poll())
				{
					return null;
				}
				if (m_Result.transportError != null)
				{
					return m_Result.transportError;
				}
				return m_Result.responseCode >= 400 ? m_Result.statusLine : null;
			}
		}

		#endregion
	}
}
