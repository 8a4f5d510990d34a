/*
 * Serializable record pairing an action id and name with a resource path.
 */
using System;

[Serializable]
	public class ActionModel
	{
	    public String ID;
	    public String name;
	    public String path;
	}
