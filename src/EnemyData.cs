/*
 * Holds the shared state of one zombie and the actions the other enemy scripts call on it.
 * Behaviour scripts on the same object read and write its public task, timer and flag fields every
 * frame. It caches the components they need in Awake, keeps enemyDistancePlayer current in Update,
 * and offers animator presets, positional sounds and two death paths. Either death path scores the
 * kill, strips the navigation, animation and controller components, swaps the model for a ragdoll
 * prefab and removes the whole object after 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyData : MonoBehaviour
{
    public int enemyHP = 100;    
    public int bubbles = 2;
    /// <summary>
    /// Awake resets this to 14, so an Inspector value has no effect at runtime. EnemyGroupFree
    /// turns a zombie into a chaser inside this range, and EnemyGroupWave starts running inside 1.5
    /// times it.
    /// </summary>
    public float enemySecurityZone = 14f;

    public bool enemyDead;
    public string enemyName;
    /// <summary>
    /// Task names are compared as plain strings across the enemy scripts: "walking",
    /// "holdPosition", "followToPlayer", "eatMeat" and "eatHero".
    /// </summary>
    public string enemyTask = "";
    public bool enemyFreeWalkGroup = false;
    public bool bubbleHP = false;
    [HideInInspector] public Rigidbody zombieMass;
    [HideInInspector] public NavMeshAgent enemyAgent;
    public float enemyDistancePlayer = 0.0f;

    /// <summary>
    /// enemyGetNewTask asks EnemyGroupFree to apply a freshly chosen task once. enemyGetNewTaskStop
    /// locks the zombie into chasing, so the timer cannot reroll its task while the lock is set.
    /// </summary>
    public bool enemyGetNewTask = false;
    public bool enemyGetNewTaskStop = false;
    /// <summary>
    /// A countdown in seconds that EnemyGroupFree decrements. Damage and alerts from EnemyGetDMG
    /// set it back to 10.
    /// </summary>
    public float timmerToNewTask = 0.0f;
    public float enemyTimeBetweenAttacks = 1.5f;
    public int enemyDamage = 10;
    public bool enemyCanStopFollow = false;
    public bool enemyRageOn = false;
    private GameObject enemyModel;
    public GameObject enemyRagdollModel;
    [HideInInspector] public Animator zombieAnimator;

    public Transform playerPosition;
    public Vector3 enemyDestination;
    public Transform enemyCurrentPos;
    public bool enemyPlayerInRange = false;
    public bool enemyAttackAnimationInProgress = false;
    private AudioClip zombieSoundClip;
    /// <summary>
    /// Counts the attack and rage sounds from this zombie that are still playing, and is capped at
    /// 3.
    /// </summary>
    private int zombieSoundCount = 0;
    public Rigidbody enemyBoomAddForce;
    private CharacterController zombieController;
    public delegate void tutorialZombieDead();
    /// <summary>
    /// Raised from AddScore, and only when a tutorial zombie dies.
    /// </summary>
    public static event tutorialZombieDead ZombieDead;
    public bool enemyTutorial = false;


    void Awake()
    {
        enemyAgent = GetComponent<NavMeshAgent>();
        zombieAnimator = GetComponent<Animator>();
        zombieMass = GetComponent<Rigidbody>();
        zombieController = GetComponent<CharacterController>();
        enemyCurrentPos = GetComponent<Transform>();
        enemyModel = gameObject.transform.FindChild("zombieModel").gameObject;
        // Gives each zombie its own value for the animator's "Random" float parameter.
        zombieAnimator.SetFloat("Random", Random.Range(0.0f, 1.0f));
        enemySecurityZone = 14f;
    }

    void Start()
    {
        // Enemy.playerPos must already be assigned when this runs, because Update dereferences
        // playerPosition every frame.
        playerPosition = Enemy.playerPos;
    }

    void Update()
    {
        // Recomputed every frame so the group scripts can compare it with the security zone
        // without measuring again.
        enemyDistancePlayer = Vector3.Distance(playerPosition.position, transform.position);
    }

    public void AnimSetRun()
    {
        zombieAnimator.SetBool("EatMeat", false);
        zombieAnimator.SetBool("Run", true);
        zombieAnimator.SetBool("Walk", false);
        zombieAnimator.SetBool("Walk", false);
        zombieAnimator.SetFloat("Speed", 1f);
    }

    /// <summary>
    /// Besides switching to walking, this clears enemyRageOn, so EnemyGroupWave plays its rage
    /// sound again the next time the zombie starts running. The eat and idle presets also clear the
    /// flag, but AnimSetRun leaves it unchanged.
    /// </summary>
    public void AnimSetWalk()
    {
        zombieAnimator.SetBool("EatMeat", false);
        zombieAnimator.SetBool("Run", false);
        zombieAnimator.SetBool("Walk", true);
        enemyRageOn = false;
        zombieAnimator.SetFloat("Speed", 0.5f);
    }

    public void AnimSetEatMeat()
    {
        zombieAnimator.SetBool("EatMeat", true);
        zombieAnimator.SetBool("Run", false);
        zombieAnimator.SetBool("Walk", false);
        enemyRageOn = false;
        zombieAnimator.SetFloat("Speed", 0f);
    }

    public void AnimSetIdle()
    {
        zombieAnimator.SetBool("EatMeat", false);
        zombieAnimator.SetBool("Run", false);
        zombieAnimator.SetBool("Walk", false);
        enemyRageOn = false;
        zombieAnimator.SetFloat("Speed", 0f);
    }

    public void AnimSetGetDMG()
    {
        zombieAnimator.SetTrigger("GetDMG");
    }

    public void AnimSetAttack()
    {
        zombieAnimator.SetTrigger("Attack");
    }

    public void EnemyPlayAttackSound()
    {
        // Attack and rage sounds share this cap, so a fourth overlapping sound is dropped.
        // Random.Range(0, 4) on ints picks a clip suffix from 0 to 3.
        if (zombieSoundCount >= 3) return;

        zombieSoundClip = (AudioClip)Resources.Load("Sounds/zombie_attack" + UnityEngine.Random.Range(0, 4));
        Vector3 soundPosition = enemyCurrentPos.position;
        AudioController.PlaySoundAtPosition(zombieSoundClip, soundPosition);
        zombieSoundCount++;
        // The coroutine body runs to its first yield at once, so the wait uses the length of the
        // clip just loaded, and the counter drops when that clip ends.
        StartCoroutine(NowPlayingAtk());
    }
         
    IEnumerator NowPlayingAtk()
    {
        yield return new WaitForSeconds(zombieSoundClip.length);
        zombieSoundCount--;
    }

    public void EnemyPlayRageSound()
    {
        if (zombieSoundCount >= 3) return;

        zombieSoundClip = (AudioClip)Resources.Load("Sounds/zombie_rage" + UnityEngine.Random.Range(0, 4));
        Vector3 soundPosition = enemyCurrentPos.position;
        AudioController.PlaySoundAtPosition(zombieSoundClip, soundPosition);
        zombieSoundCount++;
        StartCoroutine(NowPlayingRage());
    }

    IEnumerator NowPlayingRage()
    {
        yield return new WaitForSeconds(zombieSoundClip.length);
        zombieSoundCount--;
    }

    /// <summary>
    /// Hurt sounds skip the three-sound cap and do not touch the counter.
    /// </summary>
    public void EnemyPlayGetDMGSound()
    {
        zombieSoundClip = (AudioClip)Resources.Load("Sounds/zombie_hurt" + UnityEngine.Random.Range(0, 4));
        Vector3 soundPosition = enemyCurrentPos.position;
        AudioController.PlaySoundAtPosition(zombieSoundClip, soundPosition);
    }

    /// <summary>
    /// Books one kill. It lowers the free-walk or wave counter in Enemy, adds 5 points for a fast
    /// zombie or 10 for a big one, and refreshes the points text. It then rebuilds wave text such
    /// as "Wave 3: 7/20" and counts the kill for EnemyStat. Any other enemyName scores nothing.
    /// </summary>
    void AddScore()
    {
        if (enemyFreeWalkGroup)
        {
            Enemy.enemyFreeZombieCount--;
        }

        if (enemyName == "fastzombie")
        {
            Enemy.enemyScores += 5;
        }

        if (enemyName == "bigzombie")
        {
            Enemy.enemyScores += 10;
        }

        linksFromObjects.UIControllerS.ChangePointsText(Enemy.enemyScores);

        if (!enemyFreeWalkGroup && !enemyTutorial)
        {
            Enemy.enemyWaveZombieCount--;

            // Only English and Russian set the prefix; any other language keeps the previous
            // Enemy.locale.
            if (linksFromObjects.LanguageS == Language.English)
            {
                Enemy.locale = "Wave ";
            }
            
            if (linksFromObjects.LanguageS == Language.Russian)
            {
                Enemy.locale = "Волна ";
            }

            string waveText = Enemy.locale + Enemy.enemyCurrentNumWave + ": " + Enemy.enemyWaveZombieCount + "/" + Enemy.enemyWaveZombieSpawnCount;
            linksFromObjects.UIControllerS.ChangeWaveText(waveText);
        }

        if (enemyTutorial)
        {
            // Adding EnemyDead first means the event always has at least one handler, so raising
            // it cannot throw on a null delegate when nobody else listens. The handler is removed
            // again right after.
            ZombieDead += EnemyDead;
            ZombieDead();
            ZombieDead -= EnemyDead;
        }

        if (enemyFreeWalkGroup)
        {
            EnemyStat.enemyKillsFreewalkStat++;
        }

        if (!enemyFreeWalkGroup && !enemyTutorial)
        {
            EnemyStat.enemyKillsWaveStat++;
        }
    }

    void EnemyDead()
    {
    }

    /// <summary>
    /// This is the path for non-bomb kills. enemyDead is set first so the other scripts skip their
    /// logic from their next check on. SpawnRagdoll must run before AddForce, because it assigns
    /// enemyBoomAddForce to the ragdoll's body. The push is 750 along the zombie's backward
    /// direction.
    /// </summary>
    public void Death()
    {
        enemyDead = true;
        AddScore();

        Destroy(enemyAgent);
        Destroy(zombieAnimator);
        Destroy(zombieController);

        enemyModel.SetActive(false);
        SpawnRagdoll();
        StartCoroutine(BodyGetShootEnergy());
        enemyBoomAddForce.AddForce(-transform.forward * 750, ForceMode.Acceleration);
        StartCoroutine(BodyMoveDown());
        // The ragdoll is parented to this object, so it is destroyed with it.
        Destroy(gameObject, 20);
    }

    IEnumerator BodyGetShootEnergy()
    {
        yield return new WaitForSeconds(2f);
        Destroy(zombieController);
    }

    /// <summary>
    /// After 18 seconds the root rigidbody stops being kinematic, so physics moves it during the
    /// remaining time before the 20-second destroy.
    /// </summary>
    IEnumerator BodyMoveDown()
    {
        yield return new WaitForSeconds(18f);
        zombieMass.isKinematic = false;
    }

    /// <summary>
    /// A bomb kill does the same teardown as Death but also counts a bomb kill. Instead of pushing
    /// the ragdoll, it unfreezes the root rigidbody at once so physics moves it.
    /// </summary>
    public void DeathExplosion()
    {
        enemyDead = true;
        AddScore();
        EnemyStat.enemyKillsByBombStat++;

        Destroy(enemyAgent);
        Destroy(zombieAnimator);
        Destroy(zombieController);

        enemyModel.SetActive(false);
        SpawnRagdoll();
        zombieMass.isKinematic = false;
        StartCoroutine(DeathClearExplosion());
        Destroy(gameObject, 20);
    }

    /// <summary>
    /// Refreezes the root body after 2 seconds, then hands over to BodyMoveDown for the later
    /// unfreeze.
    /// </summary>
    IEnumerator DeathClearExplosion()
    {
        yield return new WaitForSeconds(2f);
        zombieMass.isKinematic = true;
        StartCoroutine(BodyMoveDown());
    }

    /// <summary>
    /// Chooses the death prefab from enemyName; only "fastzombie" and "bigzombie" map to a path.
    /// The instance keeps its world pose while it becomes a child of this zombie. Its
    /// EnemyRagdoll.getbody becomes the body that Death pushes.
    /// </summary>
    void SpawnRagdoll()
    {
        string zombieDeathPath = string.Empty;
        if (enemyName == "fastzombie")
        {
            zombieDeathPath = "Prefub/zombieDeathFast";
        }

        if (enemyName == "bigzombie")
        {
            zombieDeathPath = "Prefub/zombieDeathBig";
        }

        GameObject loadZombieDeathPrefub = (GameObject)Resources.Load(zombieDeathPath);
        GameObject spawnZombieDeathPrefub = (GameObject)Instantiate(loadZombieDeathPrefub, gameObject.transform.position, gameObject.transform.rotation);
        EnemyRagdoll enemyRagdoll = spawnZombieDeathPrefub.GetComponent<EnemyRagdoll>();
        spawnZombieDeathPrefub.transform.SetParent(enemyCurrentPos, true);
        enemyBoomAddForce = enemyRagdoll.getbody;
    }
}
