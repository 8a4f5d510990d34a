/*
 * The way back from objects to MiniJSON's generic structure, so that Deserialize can read what
 * Serialize wrote: primitives and strings stay as they are, dictionaries become
 * Dictionary<string, object>, lists and arrays become List<object>, and any other object becomes a
 * dictionary of its public readable and writable properties. Null properties are left out, since
 * the reader sets a missing key to null anyway.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JsonDoodle
{
    public static class JsonStructureFromObjectExtend
    {
        public static object FromObjectToJsonStructure(this object o)
        {
            if (o == null || ConverterUtils.IsPrimitiveType(o))
                return o;

            var dictionary = o as IDictionary;
            if (dictionary != null) {
                var result = new Dictionary<string, object>();
                foreach (DictionaryEntry e in dictionary)
                    result[e.Key.ToString()] = e.Value.FromObjectToJsonStructure();
                return result;
            }

            var list = o as IEnumerable;
            if (list != null)
                return list.Cast<object>().Select(e => e.FromObjectToJsonStructure()).ToList();

            var structure = new Dictionary<string, object>();
            var properties = o.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var p in properties.Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)) {
                var value = p.GetValue(o, null);
                if (value != null)
                    structure[p.Name] = value.FromObjectToJsonStructure();
            }
            return structure;
        }
    }
}
