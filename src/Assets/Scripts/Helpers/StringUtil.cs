/*
 * String helpers that derive a 64-bit number from an MD5 digest, parse a delimited string into a
 * fixed count of integers, and produce lowercase hex SHA-256 or MD5 digests, optionally of a
 * formatted string.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Fashionista.Helpers
{
	public static class StringUtil
	{
		public static long GetConsistentHashCodeFromString (string name)
		{
			var md5 = new MD5CryptoServiceProvider ();
			// Takes the first 8 bytes of the 16-byte MD5 digest of the UTF-8 text, so equal
			// strings give equal values on every run.
			return BitConverter.ToInt64 (md5.ComputeHash (Encoding.UTF8.GetBytes (name)), 0);
		}

		/// <summary>
		/// Returns false with an empty array on null or empty input, a wrong part count, or any
		/// non-integer part. For example, "3,4" with ',' and 2 gives [3,4], while "3,4,5" with 2
		/// fails.
		/// </summary>
		public static bool TrySplit (string str, char splitChar, int expectedParts, out int[] parts)
		{
			if (string.IsNullOrEmpty (str)) {
				parts = new int[0];
				return false;
			}

			var splitted = str.Split (splitChar);
			if (splitted.Length != expectedParts) {
				parts = new int[0];
				return false;
			}
			parts = new int[expectedParts];
			for (int i = 0; i < parts.Length; i++) {
				if (!int.TryParse (splitted [i], out parts [i])) {
					parts = new int[0];
					return false;
				}
			}
			return true;
		}

		public static string HashSHA256 (string fullString)
		{
			var mySHA256 = new SHA256Managed ();
			var bytes = mySHA256.ComputeHash (Encoding.UTF8.GetBytes (fullString));
			// BitConverter yields "AB-CD-…", so dashes are stripped and letters lowered, giving 64
			// hex characters for SHA-256.
			return BitConverter.ToString (bytes).Replace ("-", string.Empty).ToLowerInvariant ();
		}

		// Like HashSHA256, but also formats a string.
		public static string HashSHA256Format (string format, params object[] args)
		{
			var stringToHash = string.Format (format, args);
			return HashSHA256 (stringToHash);
		}

		public static string HashMD5 (string fullString)
		{
			var hash = System.Security.Cryptography.MD5.Create ();
			var bytes = hash.ComputeHash (Encoding.UTF8.GetBytes (fullString));
			// Same formatting as HashSHA256, giving 32 lowercase hex characters for the 16-byte
			// MD5 digest.
			return BitConverter.ToString (bytes).Replace ("-", string.Empty).ToLowerInvariant ();
		}

		public static string HashMD5Format (string format, params object[] args)
		{
			var stringToHash = string.Format (format, args);
			return HashMD5 (stringToHash);
		}
	}
}
