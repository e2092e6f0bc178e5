/*
 * Hashes strings with MD5 and SHA-256 into lowercase hex, and encrypts strings with Rijndael in
 * ECB mode with PKCS7 padding under one fixed key held in a static field. Encrypt and Decrypt are
 * inverses: Encrypt returns Base64 ciphertext, Decrypt expects it, and both return an empty string
 * on any exception.
 */
using System;
using System.Security.Cryptography;
using System.Text;


public class MTPlatformEnc
{
    /// <summary>
    /// Its UTF-8 bytes are the cipher key, so the byte length must be one Rijndael accepts (16, 24
    /// or 32); otherwise every call falls into the catch.
    /// </summary>
    private static string key = "YOUR_16BYTE_KEY_";
    public static string GenerateHash(string input)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] retVal = Encoding.UTF8.GetBytes(input);
        retVal = md5.ComputeHash(retVal);

        StringBuilder sb = new StringBuilder();
        foreach (byte b in retVal)
        {
            // x2 already gives two lowercase hex digits per byte, so the MD5 result is always 32
            // characters.
            sb.Append(b.ToString("x2").ToLower());
        }
        string md5Hash = sb.ToString();

        return md5Hash;
    }
    public static string SHA256(string input)
    {
        System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed();
        byte[] retVal = Encoding.UTF8.GetBytes(input);
        retVal = sha256.ComputeHash(retVal);

        StringBuilder sb = new StringBuilder();
        foreach (byte b in retVal)
        {
            // The 32-byte digest becomes 64 hex characters.
            sb.Append(b.ToString("x2").ToLower());
        }
        return sb.ToString();
    }

    public static string Decrypt(string toDecrypt)
    {
        try
        {
            byte[] keyArray = Encoding.UTF8.GetBytes(key);
            // Input that is not valid Base64, or whose padding does not check out after
            // decryption, ends in the catch and yields an empty string.
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            // ECB uses no IV, so equal plaintexts under this key always give equal ciphertexts,
            // and Decrypt needs only the key.
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }
        catch (Exception)
        {
            // A failure and a ciphertext that decrypts to an empty string both return "", so the
            // return value alone cannot tell them apart.
            return "";
        }
    }

    public static string Encrypt(string toEncrypt)
    {
        try
        {
            byte[] keyArray = Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            // The ciphertext is the input's UTF-8 length rounded up to the next multiple of 16, a
            // full extra block when it is already a multiple; 5 bytes become 16 bytes, shown as 24
            // Base64 characters.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        catch (Exception)
        {
            return "";
        }
    }
}
