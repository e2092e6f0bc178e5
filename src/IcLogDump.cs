/*
 * Collects log lines in memory and appends them to a file on Flush. Flush creates the folder if it
 * is missing, empties the buffer, and can close the dump so that later AppendLine calls are
 * dropped.
 */
using System.IO;
using System.Text;

public class IcLogDump
{
	string m_strFile;
	StringBuilder m_oText = new StringBuilder();
	bool m_bClosed = false;

	/// <summary>
	/// The constructor is private, so instances are made only through Create.
	/// </summary>
	IcLogDump(string file)
	{
		m_strFile = file;
	}

	public static IcLogDump Create(string file)
	{
		return new IcLogDump(file);
	}

	public void AppendLine(string line)
	{
		if (m_bClosed)
		{
			return;
		}
		m_oText.AppendLine(line);
	}

	public void AppendLines(int count)
	{
		// A count of zero or less adds nothing.
		for (int i = 0; i < count; ++i)
		{
			m_oText.AppendLine();
		}
	}

	//写入文件；bClose 为真时之后不再追加
	public void Flush(bool bClose)
	{
		string dir = Path.GetDirectoryName(m_strFile);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		// AppendAllText creates the file if it is missing and otherwise adds to its end, so
		// repeated flushes never overwrite earlier text.
		File.AppendAllText(m_strFile, m_oText.ToString());
		m_oText.Length = 0;
		m_bClosed = bClose;
	}
}
