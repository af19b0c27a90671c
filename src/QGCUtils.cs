using System;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;




/// <summary>
/// Integrator utilities.
/// </summary>
public class QGCUtils
{
	/// <summary>    
	/// Get Running system.
	/// </summary>
	/// <returns>string containing the running platform.</returns>
	public static string GetSystem(){
		// Returns the same constant on every platform; Register sends it as PlayerPlatform.
		return "ANDROID";
	}

	/// <summary>    
	/// Perform a XOR encryption over the given string
	/// </summary>
	/// <returns>String containing the result of the encryption operation</returns>
	/// <param name="text">Plain text to encrypt</param>
	/// <param name="key">Key to use during the encryption operaiton</param>
	public static string XORencrypt(string text,string key){
		
		byte[] input = Encoding.UTF8.GetBytes (text);
		byte[] output = new byte[input.Length];

		// Key characters repeat by index: a 5-byte input with a 3-char key uses
		// key[0],key[1],key[2],key[0],key[1]. The cast keeps only the low 8 bits of each result.
		for (int i = 0; i < input.Length; i++)
			output[i] = (byte) (input[i] ^ key[i % key.Length]);

		string encryptedText = System.Convert.ToBase64String (output); 


		return encryptedText;
	}

	/// <summary>    
	/// Perform a XOR decryption  over the given string
	/// </summary>
	/// <returns>String containing the result of the decryption operation</returns>
	/// <param name="text">Encrypted text</param>
	/// <param name="key">Key to use during the decryption operaiton</param>
	public static string XORdecrypt(string text, string key) {

		// This matches XORencrypt only with the same key. Bytes that are not valid UTF-8 decode to
		// replacement characters.
		byte[] input = System.Convert.FromBase64String(text);
		byte[] output = new byte[input.Length];

		for (int i = 0; i < input.Length; i++)
			output[i] = (byte) (input[i] ^ key[i % key.Length]);
		

		var result = Encoding.UTF8.GetString (output);

		return result;
	}
}
