/*
 * Compresses a file with LZMA and restores it again. The file format is a 5-byte coder property
 * header, then the original length as an 8-byte integer, then the compressed data. Decompression
 * reads this layout back in the same order.
 */
using System;  
using System.IO;  
using System.Text;  
using System.Security.Cryptography;  
using SevenZip.Compression.LZMA;  


public class IcZip  
{  
    public IcZip()  
    {
    }  
      
    // Compress (lzma)  
    public static void CompressFileLZMA(string inFile, string outFile)  
    {  
        SevenZip.Compression.LZMA.Encoder encoder = new SevenZip.Compression.LZMA.Encoder();  
        FileStream inStream  = new FileStream(inFile, FileMode.Open);  
        FileStream outStream = new FileStream(outFile, FileMode.Create);  
  
        // Writes the 5-byte property header first. DecompressFileLZMA reads exactly 5 bytes back.
        encoder.WriteCoderProperties(outStream);  
        // The 8-byte length uses BitConverter's byte order for the current platform. The decoder
        // needs this value to know where output ends.
        outStream.Write(System.BitConverter.GetBytes(inStream.Length), 0, 8);  
        encoder.Code(inStream, outStream, inStream.Length, -1, null);  
  
        outStream.Flush();  
        outStream.Close();  
        inStream.Close();
    }  
      
    // Extract (lzma)  
    public static void DecompressFileLZMA(string inFile, string outFile)  
    {  
        SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();  
        FileStream inStream  = new FileStream(inFile, FileMode.Open);  
        FileStream outStream = new FileStream(outFile, FileMode.Create);       
        byte[] properties = new byte[5];  
        inStream.Read(properties, 0, 5);  
        byte[] lengthBytes = new byte[8];  
        inStream.Read(lengthBytes, 0, 8);  
        // Recovers the uncompressed size written by CompressFileLZMA. The decoder stops after
        // producing that many bytes.
        long outSize = System.BitConverter.ToInt64(lengthBytes, 0);  
        decoder.SetDecoderProperties(properties);  
        decoder.Code(inStream, outStream, inStream.Length, outSize, null);
        outStream.Flush();
        outStream.Close();  
        inStream.Close();
    }  
}
