// Stand-in for a lambda-expression parser library (SimpleLambdaParser): compiles C# expression text
// into a typed delegate, with the parsing done by DynamicExpresso.
using System;
using System.Linq;
using System.Reflection;
using DynamicExpresso;

namespace SimpleLambdaParser
{
    public static class ExpressionParser
    {
        // TDelegate is a Func<...> type. With firstTypeIsDefaultInstance, code is a bare body whose
        // identifiers resolve to members of the first parameter: DynamicExpresso lets the members of a
        // parameter named "this" be used unqualified. Otherwise code is "x => body", "(a, b) => body",
        // or a body using p0, p1, ... The public types of the given namespaces may be named in the code.
        public static TDelegate Compile<TDelegate>(string code, bool firstTypeIsDefaultInstance, params string[] namespaces) where TDelegate : class
        {
            var invoke = typeof(TDelegate).GetMethod("Invoke");
            if (invoke == null)
                throw new ArgumentException(typeof(TDelegate) + " is not a delegate type");
            int count = invoke.GetParameters().Length;
            var names = Enumerable.Range(0, count).Select(i => "p" + i).ToArray();
            string body = code;

            if (firstTypeIsDefaultInstance && count > 0)
            {
                names[0] = "this";
            }
            else
            {
                int arrow = code.IndexOf("=>", StringComparison.Ordinal);
                if (arrow >= 0)
                {
                    var header = code.Substring(0, arrow).Trim().TrimStart('(').TrimEnd(')');
                    var given = header.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => s.Trim().Split(' ').Last()).ToArray(); // "int x" -> "x"
                    if (given.Length == count && given.All(IsIdentifier))
                    {
                        names = given;
                        body = code.Substring(arrow + 2);
                    }
                }
            }

            var interpreter = new Interpreter();
            if (namespaces != null && namespaces.Length > 0)
            {
                foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes))
                {
                    if (type.IsPublic && !type.IsGenericTypeDefinition && Array.IndexOf(namespaces, type.Namespace) >= 0)
                    {
                        try { interpreter.Reference(type); } catch (Exception) { }
                    }
                }
            }
            return interpreter.ParseAsDelegate<TDelegate>(body, names);
        }

        static bool IsIdentifier(string s)
        {
            return s.Length > 0 && (char.IsLetter(s[0]) || s[0] == '_') && s.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        static Type[] LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            catch (Exception) { return new Type[0]; }
        }
    }
}
