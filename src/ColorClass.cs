/*
 * Attribute for fields only, holding a Name and an optional Callback.
 */
using System;

[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class ColorClass : Attribute
{
    public string Name;
    public string Callback;

    public ColorClass(string name)
    {
        Name = name;
    }

    public ColorClass(string name, string callback)
    {
        Name = name;
        Callback = callback;
    }
}
