/*
 * Type tests and a list copy for the JSON conversion. The Type overloads ask whether a declared
 * type can hold a dictionary or list, and the object overloads test a runtime value.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public static class ConverterUtils
{
    public static bool IsDictionary(object source) {
        return source is IDictionary;
    }

    public static bool IsDictionary(Type type) {
        return typeof(IDictionary).IsAssignableFrom(type);
    }

    public static bool IsList(object source) {
        return source is IList;
    }

    public static bool IsList(Type type) {
        return typeof(IList).IsAssignableFrom(type);
    }

    public static bool IsPrimitiveType(object value) {
        if (value == null) {
            return false;
        }

        var tp = value.GetType();
        // Strings and decimal count as primitive along with the built-in numeric, bool and char
        // types; null does not.
        if (tp.IsPrimitive || tp == typeof(decimal) || tp == typeof(string)) {
            return true;
        }

        return false;
    }

    public static bool IsOfType<T>(object value) {
        return value is T;
    }

    public static object ConvertList(object value, Type type) {
        var items = (value as IList).Cast<object>().ToList();
        // Needs a type with a parameterless constructor; items are added untyped, so a List<long>
        // target accepts only long items.
        var list = Activator.CreateInstance(type) as IList;
        foreach (var item in items) {
            list.Add(item);
        }
        return list;
    }

}
