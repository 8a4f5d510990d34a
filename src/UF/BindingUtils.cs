/*
 * Copies [Binding] fields between an object and a state dictionary: from the object every field
 * goes in, and into the object only the fields whose names are keys, with a value that fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UF
{
	public static class BindingUtils
	{
		private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]> ();

		private static FieldInfo[] GetFields (Type type)
		{
			FieldInfo[] found;
			if (!fields.TryGetValue (type, out found)) {
				var all = new List<FieldInfo> ();
				for (var t = type; t != null; t = t.BaseType) {
					all.AddRange (t.GetFields (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.Where (f => f.IsDefined (typeof(BindingAttribute), true)));
				}
				fields [type] = found = all.ToArray ();
			}
			return found;
		}

		public static void Bind (object src, Dictionary<string, object> dst)
		{
			foreach (var f in GetFields (src.GetType ())) {
				dst [f.Name] = f.GetValue (src);
			}
		}

		public static void Bind (Dictionary<string, object> src, object dst)
		{
			foreach (var f in GetFields (dst.GetType ())) {
				object value;
				if (!src.TryGetValue (f.Name, out value)) {
					continue;
				}
				if (value == null ? !f.FieldType.IsValueType : f.FieldType.IsInstanceOfType (value)) {
					f.SetValue (dst, value);
				} else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom (f.FieldType)) {
					f.SetValue (dst, Convert.ChangeType (value, f.FieldType));
				}
			}
		}

		public static Dictionary<string, object> CreateBindingDict (object o)
		{
			var dict = new Dictionary<string, object> ();
			Bind (o, dict);
			return dict;
		}
	}
}
