/*
 * Marks a field that a store, holder or router shares through its state dictionary.
 */
using System;

namespace UF
{
	[AttributeUsage (AttributeTargets.Field)]
	public class BindingAttribute : Attribute
	{
	}
}
