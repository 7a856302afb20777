/*
 * Log discards its message and Locale always returns "en".
 */
using UnityEngine;

public class iOSHelpers
{
	public static void Log( string message )
	{
	}

	public static string Locale()
	{
	    return "en";
	}
}
