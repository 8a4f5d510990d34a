using System.Collections.Generic;
using UnityEngine;
using SimpleLambdaParser;

public class ExpressionCacheManager
{
    private static Dictionary<string, object> cache = new Dictionary<string, object>();

    public static TDelegate Compile<TDelegate>(string code) where TDelegate : class
    {
        // The same text compiled for another delegate type is a separate entry.
        string key = typeof(TDelegate).FullName + "|" + code;
        if (!cache.ContainsKey(key))
        {
            cache[key] = ExpressionParser.Compile<TDelegate>(code, true);
        }
        return cache[key] as TDelegate;
    }
}
