using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public static class StringHelper {

	public static List<string> GetSplitList(this string str, string f = ","){
		return str.Split(new string[]{f}, System.StringSplitOptions.RemoveEmptyEntries).ToList();
	}
	
	public static string JoinList<T>(this List<T> list, string f = ","){
		string[] sl = list.Select(e=>e.ToString()).ToArray();
		return string.Join(f,sl);
	}
	
	public static string AddItem(this string str, object item, string f = ","){
		List<string> l = GetSplitList(str, f);
		l.Add(item.ToString());
		return JoinList(l, f);
	}
	
	public static T Cast<T>(this string str){
		return (T)System.Convert.ChangeType(str, typeof(T));
	}
}
