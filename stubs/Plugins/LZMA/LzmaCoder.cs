// Stand-in for the LZMA SDK's coder classes (SevenZip.Compression.LZMA.Encoder and Decoder), handed on
// to the LZMA streams of the SharpCompress package.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
	public interface ICodeProgress
	{
		void SetProgress(long inSize, long outSize);
	}
}

namespace SevenZip.Compression.LZMA
{
	public class Encoder
	{
		LzmaEncoderProperties m_props = new LzmaEncoderProperties();

		// Writes the 5 bytes of coder properties (lc/lp/pb and the dictionary size).
		public void WriteCoderProperties(Stream outStream)
		{
			byte[] props = new LzmaStream(m_props, false, new MemoryStream()).Properties;
			outStream.Write(props, 0, props.Length);
		}

		// Compresses inSize bytes of inStream (all of it when inSize is -1) into outStream.
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			using (LzmaStream lzma = new LzmaStream(m_props, false, outStream))
			{
				byte[] buffer = new byte[1 << 16];
				long left = inSize < 0 ? long.MaxValue : inSize;
				int n;
				while (left > 0 && (n = inStream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, left))) > 0)
				{
					lzma.Write(buffer, 0, n);
					left -= n;
				}
			}
		}
	}

	public class Decoder
	{
		SharpCompress.Compressors.LZMA.Decoder m_decoder = new SharpCompress.Compressors.LZMA.Decoder();

		public void SetDecoderProperties(byte[] properties)
		{
			m_decoder.SetDecoderProperties(properties);
		}

		// An empty file's stream may hold no range-coder bytes at all: there is nothing to decode.
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			if (outSize == 0) return;
			m_decoder.Code(inStream, outStream, inSize, outSize, null);
		}
	}
}
