/*
 * Sends a wave zombie straight at the player every frame. It walks at first and switches once to
 * running with a rage sound when the player comes within 1.5 times the security zone or its task
 * becomes "followToPlayer". It pauses and faces the player while dead, attacking, or after the
 * player's health reaches zero.
 */
using UnityEngine;

public class EnemyGroupWave : MonoBehaviour
{
    private EnemyData enemyData;

    void Awake()
    {
        enemyData = GetComponent<EnemyData>();
    }

    void Start()
    {
        enemyData.AnimSetWalk();
        enemyData.enemyAgent.updatePosition = false;
        enemyData.enemyAgent.speed = 1f;
    }

    void Update()
    {
        if (enemyData.enemyTask == "eatHero") return;

        if (enemyData.enemyDead || enemyData.enemyAttackAnimationInProgress || linksFromObjects.HealthScrS.health <= 0)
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
        enemyData.enemyAgent.SetDestination(enemyData.playerPosition.position);
        enemyData.enemyAgent.Resume();
        
        // With the default zone of 14 the switch happens inside 21 units. enemyRageOn makes the
        // sound and the run preset fire once, until a walk or idle preset clears the flag.
        if (enemyData.enemyDistancePlayer < (enemyData.enemySecurityZone)*1.5 || enemyData.enemyTask == "followToPlayer" )
        {
            if (!enemyData.enemyRageOn)
            {
                enemyData.enemyRageOn = true;
                enemyData.EnemyPlayRageSound();
                enemyData.AnimSetRun();
            }
        }

        if (enemyData.enemyDistancePlayer >= (enemyData.enemySecurityZone) * 1.5 && enemyData.enemyTask != "followToPlayer" && !enemyData.enemyRageOn)
        {
            enemyData.AnimSetWalk();
        }
    }
}
