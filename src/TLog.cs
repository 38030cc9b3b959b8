/*
 * All three logging methods have empty bodies, so every message passed to them is discarded.
 */
using UnityEngine;

public class TLog
{
	public static void Log(object msg)
	{
	}

	public static void LogError(object msg)
	{
	}

	public static void LogWarning(object msg)
	{
	}
}
