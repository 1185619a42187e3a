/*
 * Small helpers: the MD5 of a string as 32 lowercase hex digits (the keys of saved level progress
 * and controllers), and a vector's components as an array.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CCUtils {

	public static string Md5Sum(string strToEncrypt) {
		byte[] bytes = Encoding.UTF8.GetBytes(strToEncrypt);
		byte[] hashBytes;
		using (MD5 md5 = MD5.Create()) {
			hashBytes = md5.ComputeHash(bytes);
		}
		StringBuilder hashString = new StringBuilder(32);
		for (int i = 0; i < hashBytes.Length; i++) {
			hashString.Append(hashBytes[i].ToString("x2"));
		}
		return hashString.ToString();
	}

	public static float[] Vector3ToArray(Vector3 vector) {
		return new float[] { vector.x, vector.y, vector.z };
	}
}
