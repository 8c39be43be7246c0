/*
 * Holds zombie wave and score state in static fields that other scripts read. Awake fills these
 * from the scene: spawn points, the player, the hero body and the units container, plus the saved
 * best score. Awake must therefore run before InitEnemys or the tutorial spawners, which rely on
 * units, enemySpawnPoints and enemyWaveScr. When the character dies, the score is saved and, 2.8
 * seconds later, up to three nearby zombies are sent to surround the hero's body. The remaining
 * instance methods are test controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour {

    /// <summary>
    /// The array length sets how many lookups Awake does. Objects named EnemyPointSpawn0 through
    /// EnemyPointSpawn21 must all exist, or Find returns null and the GetComponent call throws.
    /// </summary>
    public static Transform[] enemySpawnPoints = new Transform[22];

    // Количество бесконечных зомби
    public static int enemyFreeZombieCount = 0;
    // Количество зомби в текущей волне 
    public static int enemyWaveZombieCount = 0;
    // Количество заспавненных зомби в текущей волне
    public static int enemyWaveZombieSpawnCount = 0;

    public static int enemyMaxScores;
    public static int enemyScores = 0;
    public static bool enemyStartSpawnFreeZombie = false;
    public static bool enemyWaveStop = true;

    public static int enemyCurrentNumWave = 0;
    // Время между волнами
    public static float enemyTimeBetweenWave = 20f;

    public static EnemyWaveSystem enemyWaveScr;
    public EnemyWaveSystem enemyWaveScrGet;

    public static Transform playerPos;
    public static float enemyTimeToWave;

    public static bool enemyWaveCreateAfterTime;
    public static bool enemyWaveType;

    public static int enemyWaveSpawnFastZombie;
    public static int enemyWaveSpawnBigZombie;

    public static string locale;

    // Усложнение, прибавляет к параметрам зомби
    public static int enemyWaveHPmod = 0;
    public static int enemyWaveDMGmod = 0;

    // Test childs units
    public GameObject unitsHere;
    public static Transform units;


    // Объект модели героя
    public Transform getBodyHero;
    public static Transform bodyHero;

    void Awake () {
        
        for (int i = 0; i < enemySpawnPoints.Length; i++)
        {
            enemySpawnPoints[i] = GameObject.Find("EnemyPointSpawn" + i).GetComponent<Transform>();
        }

        units = unitsHere.GetComponent<Transform>();

        enemyWaveScr = enemyWaveScrGet;

        // The character's death event is routed to OnDeathCharacter, which saves the score and
        // schedules EnemyEatYou.
        healthScript.OnDeathCharacter += OnDeathCharacter;

        playerPos = linksFromObjects.CharacterS.GetComponent<Transform>();

        bodyHero = getBodyHero;

        // Without a saved key, enemyMaxScores keeps whatever value the static field already holds.
        if (PlayerPrefs.HasKey ("MaxScore"))   {
            enemyMaxScores = PlayerPrefs.GetInt ("MaxScore");
        }
        // Static fields outlive scene reloads, so the difficulty modifiers are reset here.
        enemyWaveHPmod = 0;
        enemyWaveDMGmod = 0;
       
    }

    void OnDeathCharacter() {
        SaveScores();
    	// Invoke finds the method by name, so this string must match EnemyEatYou exactly.
    	Invoke("EnemyEatYou", 2.8f);
    }

    public void EnemyEatYou() {
    	// Finds colliders within 4 units of the player, but only on layers 3 and 8.
    	Collider[] colliders = Physics.OverlapSphere (playerPos.position, 4f, (1 << 3) | (1 << 8));

    	int i = 0;
    	int attackZombie = 0; // счетчик зомби
    	while(i < colliders.Length) {
    		GameObject getObj = colliders[i].gameObject;
    		
    		if (getObj.tag == "ZombieListener") {
    			// Once three zombies are assigned, the return ends the scan.
    			if (attackZombie >= 3) {
    				return;
    			} else {
	    			EnemyData enemyData = getObj.GetComponentInParent<EnemyData>();
    				enemyData.enemyTask = "eatHero";
    				Vector3 whatPos = bodyHero.position;
    				// The offsets spread the three zombies around the body: the first goes 0.8
    				// along x, the second +0.6 along z and the third -0.6 along z.
    				if (attackZombie == 0) {
    					whatPos = whatPos + new Vector3 (0.8F, 0, 0);
    				}
    				if (attackZombie == 1) {
    					whatPos = whatPos + new Vector3 (0, 0, 0.6F);
    				}
    				if (attackZombie == 2) {
    					whatPos = whatPos + new Vector3 (0, 0, -0.6F);
    				}
    				enemyData.enemyDestination = whatPos;
					// A zero stopping distance and a small agent radius let the zombies reach
					// their exact offset points close to the body.
					enemyData.enemyAgent.stoppingDistance = 0;
    				enemyData.enemyAgent.SetDestination (enemyData.enemyDestination);
					enemyData.enemyAgent.radius = 0.16f;   
					enemyData.enemyAgent.Resume();
					enemyData.AnimSetWalk ();
    				Vector3 lookDirection      = enemyData.enemyDestination - enemyData.enemyCurrentPos.position;
                	Quaternion newRotation     = Quaternion.LookRotation(lookDirection);
                	// Setting x and z to zero leaves only y and w, which keeps a turn about the
                	// vertical axis.
                	newRotation.x = 0f;
                	newRotation.z = 0f;
                	// This is a single Slerp step, not a per-frame turn. If maximumDeltaTime is
                	// 0.333, the factor is 3 × 0.333 ≈ 1, so the zombie turns fully at once.
                	enemyData.enemyCurrentPos.rotation = Quaternion.Slerp (enemyData.enemyCurrentPos.rotation, newRotation, Mathf.Clamp01 (3f * Time.maximumDeltaTime));
    				
    				attackZombie++;
    			}
    		}

    		
    		i++;
    	}
    }





    // Запись в реестр новой максимальной суммы очков
    public static void SaveScores()
    {
        int saveScoresMax;
        
        if (PlayerPrefs.HasKey ("MaxScore"))
        {
            saveScoresMax = PlayerPrefs.GetInt ("MaxScore");
        }
        else
        {
            saveScoresMax = 0;
        }
        
        // The best score is written only when beaten. For example, a score of 120 over a saved 100
        // stores 120, while a score of 90 changes nothing.
        if (enemyScores > saveScoresMax)
        {
            PlayerPrefs.SetInt ("MaxScore", enemyScores);
            enemyMaxScores = enemyScores;
        }
    }

    // Подготовка зомби для первого запуска
    public static void InitEnemys ()
    {
        enemyFreeZombieCount = 0;
        enemyScores = 0;
        // enemyWaveScr is assigned in Awake, so this call fails if Awake has not run yet.
        enemyWaveScr.WaveInit();
        // разрешаем бесконечный спавн либо на старте, либо когда закончилась активность
        enemyStartSpawnFreeZombie = true;
        linksFromObjects.UIControllerS.ChangePointsText(enemyScores);
    }

    public static void TutorialSpawnFirstZombie ()
    {
        GameObject tutorialFirstZombie = (GameObject)Resources.Load("Prefub/ZombieTutorialWalk");
        // Tutorial zombie one always appears at spawn point 16.
        GameObject tutZom = (GameObject) Instantiate(tutorialFirstZombie, enemySpawnPoints[16].position, Quaternion.identity);
        tutZom.name = "FirstTutorialZombie";
        // Passing false makes the instance keep its local values, so its position is now read
        // relative to units.
        tutZom.transform.SetParent(units, false);
															
    }

    public static void TutorialSpawnSecondZombie ()
    {
        // This fixed position is applied after SetParent as a local position under units.
        Vector3 posZom = new Vector3(12.53f, 10.82f, 64.77f);
        GameObject tutorialSecondZombie = (GameObject)Resources.Load("Prefub/ZombieTutorialEat");
        GameObject tutZom = (GameObject) Instantiate(tutorialSecondZombie, posZom, Quaternion.identity);
        tutZom.name = "SecondTutorialZombie";
        tutZom.transform.SetParent(units, false);


        Transform tutZomTrans = tutZom.GetComponent<Transform>();

        // Turns the second tutorial zombie to a yaw of 90 degrees.
        tutZomTrans.rotation = Quaternion.Euler(0, 90, 0);

        // Играем крик агрессии
        EnemyData EnemyDataScr = tutZom.GetComponent<EnemyData>();
        EnemyDataScr.EnemyPlayRageSound ();


    }

    // Тестовая кнопка
    [ContextMenu("OFF zombie")]
	public void TestDestroyAllZombie ()
	{
		GameObject[] enemys = GameObject.FindGameObjectsWithTag ("Zombie");
        // Turning off both spawn flags before destroying the zombies stops free and wave spawning
        // from replacing them.
        enemyStartSpawnFreeZombie = false;
		enemyWaveStop = true;
		foreach (GameObject enemy in enemys) {
			Destroy (enemy);
		}
	}

	// Тестовая остановка волн зомби
	public void TestStopWaves()
	{
        enemyWaveStop = true;
	}



	// Test button Init Waves
	public void TstRunInitEnemy()
	{
		// Calls the same reset as a new game, for testing from a button.
		InitEnemys();
	} 



}
