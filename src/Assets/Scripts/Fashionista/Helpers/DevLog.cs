using System.Collections;
using System.Linq;
using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Developer log lines, tagged with the part of the game that writes them.
	/// </summary>
	public static class DevLog
	{
		public static void Print(string tag, string format, params object[] args)
		{
			Debug.LogFormat("[" + tag + "] " + format, args);
		}

		public static void PrintArray(string tag, string name, IEnumerable values)
		{
			string items = values != null ? string.Join(", ", values.Cast<object>()) : "null";
			Debug.LogFormat("[{0}] {1}: [{2}]", tag, name, items);
		}
	}
}
