/*
 * Runs timed enemy waves, keeping its state in static fields on Enemy. Update counts
 * enemyTimeToWave down and reports the remaining fraction to the wave bar. When the timer runs out
 * with enemyWaveCreateAfterTime set, GetSpawnPoint gathers spawn points more than 40 units from
 * the player, and SpawnWaveZombie instantiates the wave there under units. Waves sets up the next
 * wave's number, size and type, and StartWave rearms the timer and the spawn flag. WaveInit
 * restarts from wave 1 and then clears enemyWaveStop, which otherwise halts Update.
 */
using UnityEngine;

public class EnemyWaveSystem : MonoBehaviour {
	
	/// <summary>
	/// Sized from Enemy.enemySpawnPoints when the component is created, so it can hold every
	/// candidate point.
	/// </summary>
	private Transform[] availableWavePoints = new Transform[Enemy.enemySpawnPoints.Length];

	private int numAvialablePoint;
	/// <summary>
	/// Static and shared by all instances; it counts the filled entries of availableWavePoints and
	/// bounds the random pick in SpawnWaveZombie.
	/// </summary>
	private static int numALLAvialablePoints;
	private Vector3 getPos;
	private Transform playerPosition;
	private GameObject lastCreatedOBJ;
	public Transform units;

	void Start () {
		playerPosition = linksFromObjects.CharacterTrS;
	}

	void Update () {
		if (Enemy.enemyWaveStop) {
			return;
		}

		Enemy.enemyTimeToWave -= Time.deltaTime;
		// For example, 5 s left of a 20 s gap gives 0.25.
		float fillAmount = Enemy.enemyTimeToWave / Enemy.enemyTimeBetweenWave;
		linksFromObjects.UIControllerS.ChangeWaveBar(fillAmount);
		if (Enemy.enemyWaveCreateAfterTime && Enemy.enemyTimeToWave <= 0) {
			Enemy.enemyWaveCreateAfterTime = false;
			GetSpawnPoint ();
		}

		// Waves sets enemyWaveZombieCount to at least 3, so this fires only after that count has
		// been brought back to zero.
		if (Enemy.enemyTimeToWave <= 0 && Enemy.enemyWaveZombieCount == 0) {
			Waves ();
		}
	}

	public void WaveInit () {
		Enemy.enemyCurrentNumWave = 0;
		Enemy.enemyWaveType = false;
		Waves ();
		Enemy.enemyWaveStop = false;
	}

	void SpawnWaveZombie() {
		for (int i = 0; i < Enemy.enemyWaveSpawnFastZombie; i++) {
			int randomNumber = Random.Range (0, numALLAvialablePoints);
			getPos = availableWavePoints [randomNumber].position;
			// Jitter of up to 3.5 units on x and z spreads zombies around the chosen point.
			getPos += new Vector3 (Random.Range (-3.5f, 3.5f), 0, Random.Range (-3.5f, 3.5f));
			GameObject gmObj = (GameObject)Resources.Load("Prefub/FastWaveZombie");

			// On wave 1, every fast zombie appears at enemySpawnPoints[7]; from wave 2 on, each
			// uses its jittered random point.
			if (Enemy.enemyCurrentNumWave == 1) {
				lastCreatedOBJ = (GameObject)Instantiate (gmObj, Enemy.enemySpawnPoints[7].position, availableWavePoints [randomNumber].rotation);
			}
			if (Enemy.enemyCurrentNumWave > 1) {
				lastCreatedOBJ = (GameObject)Instantiate (gmObj, getPos, availableWavePoints [randomNumber].rotation);
			}
			if (lastCreatedOBJ != null) {
				lastCreatedOBJ.transform.SetParent (units, false);
			}

			if (lastCreatedOBJ != null) {
				WavePowerUP ();
			}
		}
		for (int i = 0; i < Enemy.enemyWaveSpawnBigZombie; i++) {
			int randomNumber = Random.Range (0, numALLAvialablePoints);
			getPos = availableWavePoints [randomNumber].position;
			getPos += new Vector3 (Random.Range (-3.5f, 3.5f), 0, Random.Range (-3.5f, 3.5f));
			GameObject gmObj = (GameObject)Resources.Load("Prefub/BigWaveZombie");			
		
			lastCreatedOBJ = (GameObject)Instantiate (gmObj, getPos, availableWavePoints [randomNumber].rotation);
			lastCreatedOBJ.transform.SetParent (units, false);

			if (lastCreatedOBJ != null) {
				WavePowerUP ();
			}		
		}
	}

	void GetSpawnPoint () {
		numALLAvialablePoints = 0;
		// The last six entries of enemySpawnPoints are never considered here.
		for (int i = 0; i < Enemy.enemySpawnPoints.Length - 6; i++) {
			float dist = Vector3.Distance (playerPosition.position, Enemy.enemySpawnPoints [i].position);
			if (dist > 40) {
				availableWavePoints [numALLAvialablePoints] = Enemy.enemySpawnPoints [i];
				numALLAvialablePoints++;
			} 
		}
		// With no point far enough the wave waits: Update tries again next frame.
		if (numALLAvialablePoints == 0) {
			Enemy.enemyWaveCreateAfterTime = true;
			return;
		}
		// Both counts start equal, so wave 3 reads "Wave 3: 7/7".
		Enemy.enemyWaveZombieSpawnCount = Enemy.enemyWaveZombieCount;

		if (linksFromObjects.LanguageS == Language.English) {
			Enemy.locale = "Wave ";
		}
		if (linksFromObjects.LanguageS == Language.Russian) {
			Enemy.locale = "Волна ";
		}
		
		string text = Enemy.locale + Enemy.enemyCurrentNumWave.ToString() + ": " + Enemy.enemyWaveZombieCount.ToString() + "/" + Enemy.enemyWaveZombieSpawnCount.ToString();
		linksFromObjects.UIControllerS.ChangeWaveText (text);

		SpawnWaveZombie();
	}

	void WavePowerUP () {
		EnemyData zombieData = lastCreatedOBJ.GetComponent<EnemyData> ();
		// Adds the current wave modifiers to the zombie just created.
		zombieData.enemyHP = zombieData.enemyHP + Enemy.enemyWaveHPmod;
		zombieData.enemyDamage = zombieData.enemyDamage + Enemy.enemyWaveDMGmod;
	}

	void Waves () {
		Enemy.enemyCurrentNumWave++;
		// Wave n has 1 + 2n zombies, capped at 22: wave 3 gives 7, and wave 11 would give 23 but
		// is clamped.
		Enemy.enemyWaveZombieCount = 1 + Enemy.enemyCurrentNumWave * 2;
		if (Enemy.enemyWaveZombieCount > 22) {
			Enemy.enemyWaveZombieCount = 22;
		}
		Enemy.enemyWaveSpawnFastZombie = 0;
		Enemy.enemyWaveSpawnBigZombie = 0;
		// Alternates fast and big waves; WaveInit clears the flag, so wave 1 is fast.
		if (!Enemy.enemyWaveType) {
			Enemy.enemyWaveSpawnFastZombie = Enemy.enemyWaveZombieCount;
			Enemy.enemyWaveType = true;
		}
		else if (Enemy.enemyWaveType) {
			Enemy.enemyWaveSpawnBigZombie = Enemy.enemyWaveZombieCount;
			Enemy.enemyWaveType = false;
		}
		// From wave 8 on, each new wave adds 15 HP and 5 damage to the modifiers, so wave 9
		// zombies get +30 and +10; before wave 8 both are reset to zero.
		if (Enemy.enemyCurrentNumWave >= 8) {
			Enemy.enemyWaveHPmod += 15;
			Enemy.enemyWaveDMGmod += 5;
		}
		if (Enemy.enemyCurrentNumWave < 8) {
			Enemy.enemyWaveHPmod = 0;
			Enemy.enemyWaveDMGmod = 0;
		}

		if (linksFromObjects.LanguageS == Language.English) {
			Enemy.locale = "Time to wave";
		}
		if (linksFromObjects.LanguageS == Language.Russian) {
			Enemy.locale = "Время до волны";
		}
		linksFromObjects.UIControllerS.ChangeWaveText (Enemy.locale);

		StartWave ();
	}

	void StartWave () {
		Enemy.enemyTimeToWave = Enemy.enemyTimeBetweenWave;
		// Wave 1 spawns on the next Update; later waves wait the full gap and add support objects.
		if (Enemy.enemyCurrentNumWave == 1) {
			Enemy.enemyTimeToWave = 0;
		}
		Enemy.enemyWaveCreateAfterTime = true;
		if (Enemy.enemyCurrentNumWave > 1) {
			AddSuppObj ();
		}
	}

	void AddSuppObj () {
		if (Enemy.enemyCurrentNumWave == 1) {
			linksFromObjects.randomGenSupp.SpawnSupportObjects(TypeSupportObjects.GunStatic, 1);
		}
		linksFromObjects.randomGenSupp.SpawnSupportObjects(TypeSupportObjects.Bonus, 1);
		linksFromObjects.randomGenSupp.SpawnSupportObjects(TypeSupportObjects.AidKit, 3);
		linksFromObjects.randomGenSupp.SpawnSupportObjects(TypeSupportObjects.AmmoClip, 4);
	}
}
