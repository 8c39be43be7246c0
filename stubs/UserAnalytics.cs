// Stand-in for the analytics service: prints each message and keeps it.
using System;
using System.Collections.Generic;

public static class UserAnalytics
{
	public static readonly List<string> Messages = new List<string>();

	public static void PushMessageSent(string message)
	{
		Messages.Add(message);
		Console.WriteLine("analytics: " + message);
	}
}
