// The start: registers the assets and the scene, loads "ZombieATD", then reads one command a line
// from standard input until it ends (see README.md for the commands).
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		ZombieScene.Setup();
		EngineHost.LoadScene("ZombieATD");
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.Write(Commands.Run(line));
	}
}
