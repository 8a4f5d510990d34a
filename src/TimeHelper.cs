using UnityEngine;
using System;
using System.Globalization;

public static class TimeHelper {
	public static long UnixTimeNow(){
		TimeSpan span = (DateTime.UtcNow - new DateTime(1970,1,1,0,0,0));
		return (long)span.TotalSeconds;
	}
	
	public static long ToUnixTime(this DateTime dt){
		TimeSpan span = (dt - new DateTime(1970,1,1,0,0,0));
		return (long)span.TotalSeconds;
	}
	
	
	public static bool IsSameDay(DateTime dateTime1, DateTime dateTime2){
		return dateTime1.Year == dateTime2.Year && dateTime1.Month == dateTime2.Month && dateTime1.Day == dateTime2.Day;
	}
	
	public static bool IsNextDay(DateTime dateTime1, DateTime dateTime2){
		var yesterday = dateTime1.Date;
		return yesterday.AddDays(1) == dateTime2.Date;
	}
	
	public static bool IsNextManyDay(DateTime dateTime1, DateTime dateTime2){
		var yesterday = dateTime1.Date;
		return yesterday.AddDays(1) < dateTime2.Date;
	}

	// Kept times are written in one fixed form that reads the same in every language and region;
	// one kept in the device's own form is read that way, and one that reads in neither counts as passed.
	public static string ToSaved(this DateTime dateTime){
		return dateTime.ToString("s", CultureInfo.InvariantCulture);
	}

	public static DateTime ParseSaved(string text){
		DateTime time;
		if (!DateTime.TryParseExact(text, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
			DateTime.TryParse(text, out time);
		return time;
	}
}
