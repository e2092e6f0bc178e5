// Stand-in for the Unity engine: WWW, an HTTP GET (and file://) done for real in the background; isDone, text,
// bytes and error as Unity gives them.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly string m_url;
		readonly Task<byte[]> m_task;
		byte[] m_bytes;
		string m_error;

		public WWW(string url)
		{
			m_url = url;
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else m_task = Fetch(url);
			}
			catch (Exception e) { m_error = e.Message; m_bytes = new byte[0]; }
		}

		static async Task<byte[]> Fetch(string url)
		{
			using (HttpResponseMessage resp = await s_client.GetAsync(url).ConfigureAwait(false))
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
		// Reading the result before isDone waits for it.
		void Wait()
		{
			if (m_task != null) try { m_task.Wait(); } catch (AggregateException) { }
			Complete();
		}

		public string url { get { return m_url; } }
		public bool isDone { get { Complete(); return m_bytes != null; } }
		/// <summary>
		/// Jumps from 0 to 1 when the request ends. Unity reports the fraction received along the
		/// way.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Complete(); return m_error; } }
		public byte[] bytes { get { Wait(); return m_bytes; } }
		public string text { get { Wait(); return m_error != null ? "" : Encoding.UTF8.GetString(m_bytes); } }
		/// <summary>
		/// LoadImage here never decodes, so the texture stays 2 by 2 whatever the bytes are. Unity
		/// sizes it from the image.
		/// </summary>
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public AssetBundle assetBundle { get { return AssetBundle.CreateFromMemoryImmediate(bytes); } }
		public void Dispose() { }
	}
}
