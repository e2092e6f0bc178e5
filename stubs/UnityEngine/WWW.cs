// Stand-in for the Unity engine: WWW over HTTP (GET, and POST with a WWWForm) and file:// for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
		public byte[] data
		{
			get
			{
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, string> kv in m_fields)
				{
					if (b.Length > 0) b.Append('&');
					b.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value ?? ""));
				}
				return Encoding.UTF8.GetBytes(b.ToString());
			}
		}
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly string m_url;
		readonly Task<byte[]> m_task;
		byte[] m_bytes;
		string m_error;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { m_bytes = File.ReadAllBytes(new Uri(url).LocalPath); return; }
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> kv in headers)
						if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(kv.Key);
							req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
				m_task = Fetch(req);
			}
			catch (Exception e) { m_error = e.Message; m_bytes = new byte[0]; }
		}

		static async Task<byte[]> Fetch(HttpRequestMessage req)
		{
			using (HttpResponseMessage resp = await s_client.SendAsync(req).ConfigureAwait(false))
			{
				byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!resp.IsSuccessStatusCode) throw new HttpRequestException((int)resp.StatusCode + " " + resp.ReasonPhrase);
				return body;
			}
		}

		void Complete()
		{
			if (m_bytes != null || m_task == null || !m_task.IsCompleted) return;
			if (m_task.IsFaulted) { m_error = m_task.Exception.GetBaseException().Message; m_bytes = new byte[0]; }
			else m_bytes = m_task.Result;
		}

		public string url { get { return m_url; } }
		public bool isDone { get { Complete(); return m_bytes != null; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Complete(); return m_error; } }
		public byte[] bytes { get { Wait(); return m_bytes; } }
		public string text { get { Wait(); return m_error != null ? "" : Encoding.UTF8.GetString(m_bytes); } }
		void Wait() { if (m_task != null) try { m_task.Wait(); } catch (AggregateException) { } Complete(); }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public AssetBundle assetBundle { get { return AssetBundle.CreateFromMemoryImmediate(bytes); } }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}
}
