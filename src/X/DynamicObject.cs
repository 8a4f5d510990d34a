/*
 * Reflection and serialization helpers: building an instance from a type name, deep-copying
 * through a binary round trip, and copying same-named members from one object onto another.
 * MirrorTo relies on GetObjectValue to read each source member by name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace X
{
    /// <summary>
    /// 动态对象生成器
    /// </summary>
    public static class DynamicObject
    {
        /// <summary>
        /// 创建对象
        /// </summary>
        /// <typeparam name="T">动态程序集特点类型</typeparam>
        /// <param name="typename">动态类型名</param>
        /// <param name="types"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static T Create<T>(string typename, Type[] types, object[] parameters)
        {
            // Only the assembly that defines T is searched, and typename must be the full
            // namespace-qualified name. A missing type or constructor yields default(T).
            Assembly currentAssembly = typeof(T).Assembly;
            Type type = currentAssembly.GetType(typename);
            if (type == null)
            {
                return default(T);
            }

            ConstructorInfo constructor = type.GetConstructor(types);
            if (constructor == null)
            {
                return default(T);
            }

            // types picks the constructor overload and parameters must match it; the cast throws
            // if the created object is not a T.
            return (T)constructor.Invoke(parameters);
        }

        /// <summary>
        /// 克隆一个对象(序列化与反序列化)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        /// <returns></returns>
        public static T Clone<T>(T item)
        {
            // Every object in the graph must be serializable or Serialize throws. The stream is
            // rewound so that Deserialize reads from the start.
            MemoryStream memoryStream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(memoryStream, item);
            memoryStream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(memoryStream);
        }

        /// <summary>
        /// 镜像赋值(同类同名赋值)
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TDestination"></typeparam>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public static void MirrorTo<TSource, TDestination>(TSource source, TDestination destination)
        {
            // Members come from the static generic types, not from the runtime types of the
            // arguments.
            Type sourceType = typeof(TSource);
            Type destinationType = typeof(TDestination);

            var destinationFields = destinationType.GetFields();
            foreach (FieldInfo field in destinationFields)
            {
                // Each value is passed on as it is, or as its ToString() text into a string member;
                // a null stays null. A name the source lacks throws ArgumentException from
                // GetObjectValue.
                object value = GetObjectValue(source, sourceType, field.Name);
                field.SetValue(destination, value != null && field.FieldType == typeof(string) ? value.ToString() : value);
            }

            var destinationProperties = destinationType.GetProperties();
            foreach (PropertyInfo property in destinationProperties)
            {
                // Read-only properties are skipped; only public fields and properties of the
                // destination are visited.
                if (!property.CanWrite) continue;

                object value = GetObjectValue(source, sourceType, property.Name);
                property.SetValue(destination, value != null && property.PropertyType == typeof(string) ? value.ToString() : value, null);
            }
        }

        /// <summary>
        /// 获取对象的值
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="objType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static object GetObjectValue(object obj, Type objType, string name)
        {
            // A public property wins over a field of the same name, and an exception is thrown
            // only when neither exists.
            var property = objType.GetProperty(name);
            if (property != null)
            {
                return property.GetValue(obj, null);
            }

            var field = objType.GetField(name);
            if (field == null) throw new ArgumentException(string.Format("{0}不存在类型{1}", objType.Name, name));

            return field.GetValue(obj);
        }
    }

}
