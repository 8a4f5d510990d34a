/*
 * Serializable achievement record holding a keyed target value plus a reward id and count.
 */
using System;

[Serializable]
	public class AchievementModel
	{
	    public String id;
	    public String group_id;
	    public String name;
	    public String description;

	    public String gc_key;
	    public int gc_value;


	    public String reward_id;
	    public int reward_count;
	}
