/*
 * The game's short logger: _.Log(a, b, c) writes its arguments joined by spaces, and "text".Log()
 * writes a string and hands it back.
 */
using System.Linq;
using UnityEngine;

namespace UF
{
	public static class _
	{
		public static void Log(params object[] args)
		{
			Debug.Log(string.Join(" ", args.Select(a => a == null ? "null" : a.ToString()).ToArray()));
		}

		public static string Log(this string text)
		{
			Debug.Log(text);
			return text;
		}
	}
}
