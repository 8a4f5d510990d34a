/*
 * Keeps a list of registered model types without duplicates. Update refreshes each type's
 * repository from the store, and ClearStore deletes all player preferences, not only the models'
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ActiveStore
{
public class ActiveStorer
{
    static IList<Type> types = new List<Type> ();

    public static void Register<T> () where T : IASModel
    {
        Register (typeof(T));
    }

    public static void Register (Type type)
    {
        if (!types.Contains (type)) {
            types.Add (type);
        }
    }

    public static void Update ()
    {
		types.ToList ().ForEach (e => {
			ASRepository.Update (e);
		});
    }

    public static void ClearStore ()
    {
        PlayerPrefs.DeleteAll ();
    }
}
}
