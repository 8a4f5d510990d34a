using System.Collections.Generic;
using UnityEngine;
using SimpleLambdaParser;

public class ExpressionCacheManager
{
    private static Dictionary<string, object> cache = new Dictionary<string, object>();

    public static TDelegate Compile<TDelegate>(string code) where TDelegate : class
    {
        if (!cache.ContainsKey(code))
        {
            cache[code] = ExpressionParser.Compile<TDelegate>(code, true);
        }
        return cache[code] as TDelegate;
    }
}
