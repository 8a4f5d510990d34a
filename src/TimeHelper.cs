using UnityEngine;
using System;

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
}
