/*
 * Serializable record pairing an effect id and name with a resource path.
 */
using System;

[Serializable]
	public class EffectModel
	{
	    public String ID;
	    public String name;
	    public String path;
	}
