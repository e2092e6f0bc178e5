/*
 * Runs blocking HTTP GETs through one shared HttpClient, decoding the body as text or returning an
 * empty string on failure.
 */
using System.Net.Http;
using System.Text;

public class HttpUtils
{
	static readonly HttpClient m_client = new HttpClient();

	//GET：url 加查询串；失败时返回空串
	public static string RequestGet(string url, string query, Encoding encoding)
	{
		try
		{
			// Joins with & when the URL already has ?, so "a?x=1" plus "y=2" gives "a?x=1&y=2".
			string full = string.IsNullOrEmpty(query) ? url : url + (url.Contains("?") ? "&" : "?") + query;
			byte[] data = m_client.GetByteArrayAsync(full).GetAwaiter().GetResult();
			return (encoding ?? Encoding.UTF8).GetString(data);
		}
		catch (System.Exception e)
		{
			IcLog.LogWarning(string.Format("http get {0} failed: {1}", url, e.Message));
			return string.Empty;
		}
	}
}
