using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


public static class MD5Hash
{
	/// <summary>
	/// Returns the hash of the specified input.
	/// </summary>
	/// <param name="input">Input.</param>
	public static string Get(string input)
	{
		// Encoding.Default depends on the platform code page, so non-ASCII input can hash
		// differently on different machines.
		return Get(Encoding.Default.GetBytes(input));
	}

	/// <summary>
	/// Returns the hash of the specified input.
	/// </summary>
	/// <param name="input">Input.</param>
	public static String Get(byte[] input)
	{
		// Create a new instance of the MD5CryptoServiceProvider object.
		MD5 md5Hasher = MD5.Create();
		
		// Convert the input string to a byte array and compute the hash.
		byte[] data = md5Hasher.ComputeHash(input);
		
		// Create a new Stringbuilder to collect the bytes
		// and create a string.
		StringBuilder sBuilder = new StringBuilder();
		
		// Loop through each byte of the hashed data 
		// and format each one as a hexadecimal string.
		for (int i = 0; i < data.Length; i++)
		{
			// Two lowercase hex digits per byte, so the 16-byte MD5 digest becomes a 32-character
			// string.
			sBuilder.Append(data[i].ToString("x2"));
		}
		
		// Return the hexadecimal string.
		return sBuilder.ToString();
	}

	/// <summary>
	/// Returns the hash of the specified input.
	/// </summary>
	/// <param name="input">Input.</param>
	public static String Get(Stream stream)
	{
		// Create a new instance of the MD5CryptoServiceProvider object.
		MD5 md5Hasher = MD5.Create();
		
		// Convert the input string to a byte array and compute the hash.
		byte[] data = md5Hasher.ComputeHash(stream);
		
		// Create a new Stringbuilder to collect the bytes
		// and create a string.
		StringBuilder sBuilder = new StringBuilder();
		
		// Loop through each byte of the hashed data 
		// and format each one as a hexadecimal string.
		for (int i = 0; i < data.Length; i++)
		{
			sBuilder.Append(data[i].ToString("x2"));
		}
		
		// Return the hexadecimal string.
		return sBuilder.ToString();
	}



	/// <summary>
	/// Verifies the input by hash.
	/// </summary>
	/// <returns><c>true</c>, if the hash equals, <c>false</c> otherwise.</returns>
	/// <param name="input">Input.</param>
	/// <param name="hash">Hash.</param>
	public static bool Verify(string input, string hash) {
		
		// Hash the input
		string hashOfInput = Get(input);
		
		// Create a StringComparer an compare the hashes
		StringComparer comparer = StringComparer.OrdinalIgnoreCase;
		
		// Case is ignored so hashes written in uppercase hex still match this lowercase output.
		return 0 == comparer.Compare(hashOfInput, hash);
	}

	/// <summary>
	/// Verifies the input by hash.
	/// </summary>
	/// <returns><c>true</c>, if the hash equals, <c>false</c> otherwise.</returns>
	/// <param name="input">Input.</param>
	/// <param name="hash">Hash.</param>
	public static bool Verify(byte[] input, string hash) {
		
		// Hash the input
		string hashOfInput = Get(input);
		
		// Create a StringComparer an compare the hashes
		StringComparer comparer = StringComparer.OrdinalIgnoreCase;
		
		return 0 == comparer.Compare(hashOfInput, hash);
	}

	/// <summary>
	/// Verifies the input by hash.
	/// </summary>
	/// <returns><c>true</c>, if the hash equals, <c>false</c> otherwise.</returns>
	/// <param name="input">Input.</param>
	/// <param name="hash">Hash.</param>
	public static bool Verify(Stream input, string hash) {
		
		// Hash the input
		string hashOfInput = Get(input);
		
		// Create a StringComparer an compare the hashes
		StringComparer comparer = StringComparer.OrdinalIgnoreCase;
		
		// The hash reads the stream from its current position to the end and leaves it there.
		return 0 == comparer.Compare(hashOfInput, hash);
	}
}
