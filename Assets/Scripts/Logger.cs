/*
 * Sends log, warning, assertion and fatal messages to Unity's console and to a caller-supplied
 * file-append delegate, and a caller-supplied filter decides which enum categories Log lets
 * through. Initialise swaps in both delegates and sets the category that the untyped calls use.
 * Every public method is Conditional on UNITY_DEBUG, so calls to them compile away in any source
 * file where that symbol is undefined.
 */
#define UNITY_DEBUG

using System.Diagnostics;
using UnityEngine;

public static class Logger
{
	public delegate bool IsActiveDef(System.Enum type);
	public delegate void AppendLogFileDef(System.Enum type, string msg);
	
	/// <summary>
	/// Before Initialise runs, every category counts as active and file appends do nothing.
	/// </summary>
	private static IsActiveDef IsActive         = (type) => { return true; };
	private static AppendLogFileDef AppendLogFile = (type, msg) => {};
	
    private const string LINE_BREAK_STRING = "\n\n----------------------------------------------------------------";
	
	private static System.Enum DefaultEnumType {get;set;}
	
	[Conditional("UNITY_DEBUG")]
	public static void Initialise(IsActiveDef isActiveDel, AppendLogFileDef appendLogFileDel, System.Enum defaultEnumType)
	{
		IsActive = isActiveDel;
		AppendLogFile = appendLogFileDel;
		DefaultEnumType = defaultEnumType;
	}
	
	[Conditional("UNITY_DEBUG")]
	public static void Fatal(string msg)
	{
		string lMsg = "Fatal Error: " + msg;
		
		AppendLogFile(DefaultEnumType, lMsg);
		UnityEngine.Debug.LogError(lMsg);
		
        StackTrace stackTrace = new StackTrace();
		UnityEngine.Debug.Log(stackTrace);
		
		// A fatal error pauses play mode in the editor but quits a built player.
		if (UnityEngine.Application.isEditor) 
		{
			UnityEngine.Debug.Break();
		}
		else 
		{
			UnityEngine.Application.Quit();
		}
	}

	[Conditional("UNITY_DEBUG")]
	public static void Warning(string msg)
	{
		string lMsg = "Warning: " + msg + LINE_BREAK_STRING;
		
		AppendLogFile(DefaultEnumType, lMsg);
		UnityEngine.Debug.LogWarning(lMsg);
	}
	
	[Conditional("UNITY_DEBUG")]
	public static void Assert(bool condition)
	{
		AssertMsg(condition, "Assert!");
	}

	[Conditional("UNITY_DEBUG")]
	public static void AssertMsg(bool condition, string msg)
	{
		if (!condition)
		{
			Fatal(msg);
		}
	}

	[Conditional("UNITY_DEBUG")]
	public static void Log(object obj)
	{
		Log(DefaultEnumType, obj);
	}
	
	[Conditional("UNITY_DEBUG")]
	public static void Log(System.Enum type, object obj)
	{
		// If Initialise was given a null filter, the check here drops every Log call.
		if (IsActive != null && IsActive(type))
		{
			string msg = obj.ToString();
		
			AppendLogFile(type, msg);
			// Only the console copy gets the separator line; the file copy is the bare text.
			UnityEngine.Debug.Log(msg + LINE_BREAK_STRING);
		}
	}
}
