/*
 * Converts strings to and from Base64 text, either AES-encrypted with a fixed key in ECB mode with
 * PKCS7 padding, or plainly encoded. Each method logs the stack trace and returns its input
 * unchanged when it catches a failure.
 */
using UnityEngine;
using System.Text;
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;

//to encrypt and decrypt data - AES

public class DataEncryptor : MonoBehaviour
{
	public static string GetEncryptedString(string toEncrypt)
	{
		 // Decrypt does not turn '#' back into '/', so such strings need that swap first.
		 // Otherwise Base64 parsing fails and the input comes back unchanged.
		 return Encrypt(toEncrypt).Replace( '/','#' );
	}

	public static string Encrypt(string toEncrypt) {
		try{
			// The key is the UTF-8 bytes of this string and must match the one in Decrypt; Key
			// accepts only 16, 24 or 32 bytes.
			byte[] keyArray = UTF8Encoding.UTF8.GetBytes("YOUR_32_CHARACTER_AES_KEY_HERE!!");
			byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyArray;
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;

			ICryptoTransform cTransform = rDel.CreateEncryptor();
			// PKCS7 pads to 16-byte blocks: a 5-byte input gives 16 bytes and 24 Base64
			// characters, and a 16-byte input gives 32 bytes and 44 characters.
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}catch(System.FormatException e)
		{
			Debug.LogError(e.StackTrace);
			return toEncrypt;
		}
	}

	public static string Decrypt(string toDecrypt) {
		try{
			byte[] keyArray = UTF8Encoding.UTF8.GetBytes("YOUR_32_CHARACTER_AES_KEY_HERE!!");
			byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyArray;
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;

			ICryptoTransform cTransform = rDel.CreateDecryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			return UTF8Encoding.UTF8.GetString(resultArray);
		}catch(System.Exception e) when (e is System.FormatException || e is CryptographicException)
		{
			Debug.LogError(e.StackTrace);
			return toDecrypt;
		}
	}

	public static string EncryptBase64(string toEncrypt)
	{
		try{
			byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
			return Convert.ToBase64String(toEncryptArray);
		}catch(System.FormatException e)
		{
			Debug.LogError(e.StackTrace);
			return toEncrypt;
		}
	}

	public static string DecryptBase64(string toDecrypt)
	{
		try{
			byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
			return UTF8Encoding.UTF8.GetString(toEncryptArray);
		}catch(System.FormatException e)
		{
			Debug.LogError(e.StackTrace);
			return toDecrypt;
		}
	}
}
