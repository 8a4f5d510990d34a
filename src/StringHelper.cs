/*
 * String extensions for separator-delimited lists: split without empty entries, join using
 * ToString, append one item by splitting and rejoining, and convert a string with
 * Convert.ChangeType.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public static class StringHelper {

	public static List<string> GetSplitList(this string str, string separator = ","){
		return str.Split(new string[]{separator}, System.StringSplitOptions.RemoveEmptyEntries).ToList();
	}
	
	public static string JoinList<T>(this List<T> list, string separator = ","){
		string[] texts = list.Select(e=>e.ToString()).ToArray();
		return string.Join(separator,texts);
	}
	
	/// <summary>
	/// Because the split drops empty entries, "a,,b".AddItem("c") returns "a,b,c".
	/// </summary>
	public static string AddItem(this string str, object item, string separator = ","){
		List<string> items = GetSplitList(str, separator);
		items.Add(item.ToString());
		return JoinList(items, separator);
	}
	
	public static T Cast<T>(this string str){
		return (T)System.Convert.ChangeType(str, typeof(T));
	}
}
