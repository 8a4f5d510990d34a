/*
 * Serializable daily reward record with display text, icon, reward id and reward count.
 */
using System;

[Serializable]
	public class DailyRewardInfoModel
	{
	    public String id;
	    public String name;
	    public String description;
	    public String icon;
	    public String reward_id;
	    public int reward_count;
	}
