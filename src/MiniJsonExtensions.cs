/*
 * Extension methods that turn a Hashtable or string Dictionary into JSON text and parse JSON text
 * back, all through MiniJSON.
 */
using System.Collections;
using System.Collections.Generic;


public static class MiniJsonExtensions
{
	public static string toJson( this Hashtable table )
	{
		return MiniJSON.jsonEncode( table );
	}
	
	
	public static string toJson( this Dictionary<string,string> dictionary )
	{
		return MiniJSON.jsonEncode( dictionary );
	}
	
	
	public static ArrayList arrayListFromJson( this string json )
	{
		// The as cast gives null when the parsed top-level value is not of that type.
		return MiniJSON.jsonDecode( json ) as ArrayList;
	}
	
	
	public static Hashtable hashtableFromJson( this string json )
	{
		return MiniJSON.jsonDecode( json ) as Hashtable;
	}
}
