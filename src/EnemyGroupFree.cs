/*
 * Drives a free-roaming zombie through a small task state machine stored as strings in EnemyData.
 * It alternates between walking to a random spot near a spawn point and holding position,
 * rerolling the task every 15 to 20 seconds. It switches to chasing the player when damaged, when
 * alerted, or when the player comes inside the security zone. A chase locks the zombie with
 * enemyGetNewTaskStop, and only zombies allowed to give up are released, once the timer has run
 * out and the player is outside the zone.
 */
using UnityEngine;

public class EnemyGroupFree : MonoBehaviour
{
    private EnemyData enemyData;
    private Vector3 getPos;
    private int rndPoint;

    void Awake()
    {
        enemyData = GetComponent<EnemyData>();
    }

    void Start()
    {
        GetRNDTask();
        enemyData.timmerToNewTask = Random.Range(15f, 20f);
        enemyData.enemyGetNewTask = true;
        // The agent only plans the path and does not move the transform; Update feeds the
        // transform's position back to the agent every frame.
        enemyData.enemyAgent.updatePosition = false;
        enemyData.enemyAgent.speed = 1f;
    }

    void Update()
    {
        if (enemyData.enemyTask == "eatHero") return;

        // Pauses the state machine while the zombie is dead, attacking, within 2 units of the
        // player, or after the player's health reaches zero. A living zombie then turns toward the
        // player and stops its agent.
        if (enemyData.enemyDead || enemyData.enemyAttackAnimationInProgress || enemyData.enemyDistancePlayer < 2f || linksFromObjects.HealthScrS.health <= 0)
        {
            if (!enemyData.enemyDead)
            {
                Vector3 dirIdle = enemyData.playerPosition.position - enemyData.enemyCurrentPos.position;
                Quaternion lookRotIdle = Quaternion.LookRotation(dirIdle);
                lookRotIdle.x = 0;
                lookRotIdle.z = 0;
                enemyData.enemyCurrentPos.rotation = Quaternion.Slerp(enemyData.enemyCurrentPos.rotation, lookRotIdle, Mathf.Clamp01(3f * Time.maximumDeltaTime));
                enemyData.enemyAgent.Stop();
            }
            
            if (linksFromObjects.HealthScrS.health <= 0 && !enemyData.enemyDead)
            {
                enemyData.AnimSetIdle();
            }
            return;
        }

        enemyData.enemyAgent.nextPosition = transform.position;

        if (enemyData.enemyTask != "holdPosition")
        {
            enemyData.enemyAgent.Resume();
        }

        enemyData.timmerToNewTask -= Time.deltaTime;

        if (enemyData.timmerToNewTask <= 0f && !enemyData.enemyGetNewTaskStop)
        {
            // Integer Random.Range here yields whole seconds from 15 to 19, unlike the float range
            // of 15 to 20 used in Start.
            enemyData.timmerToNewTask = Random.Range(15, 20);
            GetRNDTask();
            enemyData.enemyGetNewTask = true;
        }

        // A "followToPlayer" task set from outside, by damage or an alert, is picked up here and
        // locked in.
        if (enemyData.enemyTask == "followToPlayer" && !enemyData.enemyGetNewTaskStop)
        {
            enemyData.enemyGetNewTaskStop = true;
            TaskFollowToPlayer();
        }

        if (enemyData.enemyTask != "followToPlayer" && enemyData.enemyDistancePlayer < enemyData.enemySecurityZone && !enemyData.enemyGetNewTaskStop)
        {
            enemyData.enemyGetNewTaskStop = true;
            enemyData.enemyTask = "followToPlayer";
            TaskFollowToPlayer();         
        }

        // While the lock holds, the destination follows the player every frame. Once the lock is
        // released with the timer already expired, the timer check on the next frame rerolls a
        // calm task.
        if (enemyData.enemyTask == "followToPlayer" && enemyData.enemyGetNewTaskStop)
        {
            enemyData.enemyAgent.SetDestination(enemyData.playerPosition.position);
            enemyData.AnimSetRun();
            if (enemyData.timmerToNewTask <= 0f && enemyData.enemyCanStopFollow && enemyData.enemyDistancePlayer > enemyData.enemySecurityZone)
            {
                enemyData.enemyGetNewTaskStop = false;
                enemyData.AnimSetWalk();
            }
        }

        // Applied only once per new task, so the hold and walk setup does not repeat every frame.
        if (enemyData.enemyGetNewTask && !enemyData.enemyGetNewTaskStop)
        {
            enemyData.enemyGetNewTask = false;
            if (enemyData.enemyTask == "holdPosition")
            {
                TaskHoldPosition();
            }
            else
            if (enemyData.enemyTask == "walking")
            {
                TaskWalk();
            }
        }

        // Within 2 units of the walk target the zombie stops and idles, but its task stays
        // "walking" until the next reroll.
        if (enemyData.enemyTask == "walking" && Vector3.Distance(enemyData.enemyDestination, gameObject.GetComponent<Transform>().position) < 2f)
        {
            TaskHoldPosition();
        }

        if (enemyData.enemyTask == "eatMeat" && Vector3.Distance(enemyData.enemyDestination, gameObject.GetComponent<Transform>().position) < 2f)
        {
            enemyData.AnimSetEatMeat();
        }
    }

    private void GetRNDTask()
    {
        int rndTask = Random.Range(0, 2);
        switch (rndTask)
        {
            case 1:
                enemyData.enemyTask = "holdPosition";
                break;
            default:
                enemyData.enemyTask = "walking";
                break;
        }
    }

    private void TaskHoldPosition()
    {
        enemyData.enemyAgent.Stop();
        enemyData.AnimSetIdle(); 
    }

    private void TaskWalk()
    {
        enemyData.AnimSetWalk();
        // The walk target is a random spawn point moved by up to 5 units on x and on z.
        rndPoint = Random.Range(0, Enemy.enemySpawnPoints.Length);
        getPos = Enemy.enemySpawnPoints[rndPoint].position;
        getPos += new Vector3(Random.Range(-5.0f, 5.0f), 0f, Random.Range(-5.0f, 5.0f));
        enemyData.enemyAgent.SetDestination(getPos);      
        enemyData.enemyDestination = getPos;
    }

    private void TaskFollowToPlayer()
    {
        enemyData.timmerToNewTask = 10f;
        // Random.Range(0, 2) returns 0 or 1, so half of the chasers may give up later.
        int rndCanBreak = Random.Range(0, 2);
        if (rndCanBreak == 0)
        {
            enemyData.enemyCanStopFollow = false;
        }
        if (rndCanBreak == 1)
        {
            enemyData.enemyCanStopFollow = true;
        }
        enemyData.enemyRageOn = true;
        enemyData.EnemyPlayRageSound();
        enemyData.AnimSetRun();
    }
}
