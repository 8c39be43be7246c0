using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, in a fresh state, and drives it with the example's commands.
/// </summary>
public static class Play
{
	static System.Collections.Generic.Dictionary<FieldInfo, object> initial;

	/// <summary>
	/// Every static of the game, the stand-ins and the example back to what a new process has:
	/// values as first seen, collections emptied.
	/// </summary>
	static void FreshStatics()
	{
		if (initial == null)
		{
			initial = new System.Collections.Generic.Dictionary<FieldInfo, object>();
			foreach (Assembly asm in new[] { typeof(tutorial).Assembly, typeof(EngineHost).Assembly, typeof(ZombieScene).Assembly })
				foreach (Type t in asm.GetTypes().Where(t => !t.IsGenericTypeDefinition))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral) initial[f] = f.GetValue(null);
		}
		foreach (var (f, value) in initial)
		{
			if (value is Array array) Array.Clear(array);
			else value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
			if (!f.IsInitOnly) f.SetValue(null, value);
		}
	}

	public static void Start(params string[] lines)
	{
		FreshStatics();
		UnityEngine.Random.InitState(7);
		ZombieScene.Setup();
		EngineHost.LoadScene("ZombieATD");
		Run(lines);
	}

	/// <summary>Runs the commands; an exception that a message of the game threw fails the test.</summary>
	public static string Run(params string[] lines)
	{
		string output = string.Concat(lines.Select(Commands.Run));
		Assert.Empty(EngineHost.Errors);
		return output;
	}

	/// <summary>A new game past the training prompt, answered No with no ad loaded: play starts.</summary>
	public static void InPlay(params string[] lines) => Start(new[] { "wait 1", "call uiController TutorialNo", "wait 0.1" }.Concat(lines).ToArray());

	/// <summary>Runs frames until done: randomGenSupp's worker thread runs in real time, not in frames.</summary>
	public static void Until(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			Run("wait 0.1");
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(done());
	}

	public static T Find<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();

	public static EnemyData[] Zombies(string name = null) => EngineHost.Objects.Select(g => g.GetComponent<EnemyData>())
		.Where(z => z != null && !z.enemyDead && (name == null || z.name == name)).ToArray();

	/// <summary>Holds a zombie that won't die in the crosshair while the commands run, then takes it away.</summary>
	public static void ShootFor(params string[] lines)
	{
		EnemyData zombie = Zombies()[0];
		zombie.enemyHP = 10000;
		zombie.transform.position = new Vector3(20.5f, 10.4f, 65f);
		Run(lines);
		zombie.transform.position = new Vector3(0f, 10.4f, 0f);
	}

	public static weaponInfo Weapon(weaponType type) => linksFromObjects.shootScrS.weaponList[(int)type];

}
