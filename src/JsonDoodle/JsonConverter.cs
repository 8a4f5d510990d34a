/*
 * Turns JSON text into typed objects and back, using MiniJSON for the text and reflection for the
 * types. Deserialize parses the text into MiniJSON's generic structure of dictionaries, lists and
 * primitives. FromJsonStructureToObject then walks that structure with translateByTargetType,
 * guided by the target type. List types recurse on their element type and dictionary types on
 * their value type. Primitives pass through, and anything else becomes a new instance whose public
 * properties are filled by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JsonDoodle
{
    public static class JsonConverter
    {
        public static string Serialize(object o)
        {
            return MiniJSON.Json.Serialize(o.FromObjectToJsonStructure());
        }

        public static T Deserialize<T>(string json)
        {
            var obj = MiniJSON.Json.Deserialize(json);
            return obj.FromJsonStructureToObject<T>();
        }
    }

    public static class JsonStructureToObjectExtend
    {
        public static T FromJsonStructureToObject<T>(this object source)
        {
            if (source == null)
                ThrowExceptionWhenSourceArgumentIsNull();

            // translateByTargetType returns a list of the target's own list type for list targets,
            // and ConvertList then copies the items into a new T.
            var translated = translateByTargetType(typeof(T), source);

            if (ConverterUtils.IsList(translated))
                return (T)ConverterUtils.ConvertList(translated, typeof(T));

            if (ConverterUtils.IsOfType<T>(translated))
                return (T)translated;

            if (ConverterUtils.IsDictionary(translated))
                return (T)translated;
            

            // Reached when the translated value is neither a list, an instance of T nor a
            // dictionary, such as a long when T is int. A top-level primitive is never passed
            // through Convert.ChangeType.
            throw new NotSupportedException("Not Supported +" + typeof(T));
        }

        private static void ThrowExceptionWhenSourceArgumentIsNull()
        {
            throw new ArgumentNullException("source", "The source object is null.");
        }


        private static object translateByValue(Type targetType, object obj) {
            if (ConverterUtils.IsList(obj)) {
                var sourceList = obj as IList;
                var items = sourceList.Cast<object>().ToList();
                return items.Select(e => translateByValue(targetType.GetGenericArguments()[0], e)).ToList();

            } else if (ConverterUtils.IsDictionary(obj)) {
                var dict = obj as Dictionary<string, object>;
                var targetInstance = Activator.CreateInstance(targetType);
                var properties = targetType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);


                properties.ToList().ForEach(e => {

                    if (dict.ContainsKey(e.Name)) {
                        var value = dict[e.Name];
                        value = translateByValue(e.PropertyType, value);
                        value = Convert.ChangeType(value, e.PropertyType);
                        e.SetValue(targetInstance, value, null);

                    } else {
                        e.SetValue(targetInstance, null, null);
                    }
                    
                });

                return targetInstance;


            } else if (ConverterUtils.IsPrimitiveType(obj)) {

                return obj;

            } else {
                return null;
            }
        }

        private static object translateByTargetType(Type targetType, object obj) {
            // Collections are chosen by the target type, primitives by the value itself.
            if (ConverterUtils.IsList(targetType)) {
                var sourceList = obj as IList;
                var items = sourceList.Cast<object>().ToList();
                var targetList = Activator.CreateInstance(targetType) as IList;
                for (int i = 0; i < items.Count; i++) {
                    // The element type comes from the first generic argument, so list targets must
                    // be generic, such as List<int>; MiniJSON's long items become int there.
                    targetList.Add(Convert.ChangeType(translateByTargetType(targetType.GetGenericArguments()[0], items[i]), targetType.GetGenericArguments()[0]));
                }

                return targetList;

            } else if (ConverterUtils.IsDictionary(targetType)) {
                var dict = obj as Dictionary<string, object>;
                var targetInstance = Activator.CreateInstance(targetType) as IDictionary;
                foreach (var key in dict.Keys) {
                    // Each value is converted to the second generic argument, such as int for
                    // Dictionary<string, int>; the keys stay strings.
                    targetInstance[key] = Convert.ChangeType(translateByTargetType(targetType.GetGenericArguments()[1], dict[key]), targetType.GetGenericArguments()[1]);
                }
                return targetInstance;


            } else if (ConverterUtils.IsPrimitiveType(obj)) {

                return obj;

            } else {
                var dict = obj as Dictionary<string, object>;
                // Needs a public parameterless constructor; only public instance properties are
                // filled, and fields are ignored.
                var targetInstance = Activator.CreateInstance(targetType);
                var properties = targetType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

                for (int i=0;i<properties.Length;i++) {
                    if (dict.ContainsKey(properties[i].Name)) {
                        var value = dict[properties[i].Name];
                        value = translateByTargetType(properties[i].PropertyType, value);
                        // Converts the raw value to the property type; for example, MiniJSON's
                        // long 30 for an int Age property becomes the int 30.
                        value = Convert.ChangeType(value, properties[i].PropertyType);
                        properties[i].SetValue(targetInstance, value, null);

                    } else {
                        // Properties with no matching key are set to null rather than left at
                        // their constructor value.
                        properties[i].SetValue(targetInstance, null, null);
                    }
                }

                return targetInstance;

            }
        }

    }

}
