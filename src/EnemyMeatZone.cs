/*
 * A trigger zone around a piece of meat, its first child, that lures zombies away from their
 * current task. A free-walk zombie that enters while walking is sent to eat, and one that enters
 * while chasing goes with a 1 in 2 chance. A tutorial zombie is always sent, without the timer,
 * lock or animation changes.
 */
using UnityEngine;

public class EnemyMeatZone : MonoBehaviour
{
    private EnemyData enemyData;
    private GameObject enteredEnemy;
    private Transform meatHere;

    void Awake()
    {
        meatHere = gameObject.transform.GetChild(0);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Zombie")
        {
            // Stored in a field so the helper methods below act on the zombie that just entered.
            enemyData = other.gameObject.GetComponentInParent<EnemyData>();

            if (enemyData == null)
            {
                Debug.Log("NULL COMPONENT - enemyData");
                return;
            }

            if (enemyData.enemyFreeWalkGroup && !enemyData.enemyDead && !enemyData.enemyTutorial)
            {
                if (enemyData.enemyTask == "walking")
                {
                    ZombieGoEat();
                }

                if (enemyData.enemyTask == "followToPlayer")
                {
                    ZombieCanBrakeFollow();
                }
            }

            if (enemyData.enemyTutorial)
            {
                ZombieTutorialGoEat();
            }
        }
    }

    void ZombieGoEat()
    {
        enemyData.timmerToNewTask = Random.Range(20, 26);
        enemyData.enemyTask = "eatMeat";
        // Clearing the lock lets EnemyGroupFree stop treating the zombie as a chaser. It plays the
        // eating animation once it is within 2 units of enemyDestination, and it gets a new task
        // after 20 to 25 seconds.
        enemyData.enemyGetNewTaskStop = false;
        enemyData.enemyDestination = meatHere.position;
        enemyData.enemyAgent.SetDestination(enemyData.enemyDestination);
        // Reads back the agent's own destination, so the 2-unit arrival check compares against the
        // point the agent is heading for.
        enemyData.enemyDestination = enemyData.enemyAgent.destination;
        if (!enemyData.enemyTutorial)
        {
            enemyData.AnimSetWalk();
        }
    }

    void ZombieCanBrakeFollow()
    {
        int rnd = Random.Range(0, 2);
        if (rnd == 0) return;
        ZombieGoEat();
    }

    void ZombieTutorialGoEat()
    {
        enemyData.enemyTask = "eatMeat";
        enemyData.enemyDestination = meatHere.position;
        enemyData.enemyAgent.SetDestination(enemyData.enemyDestination);
        enemyData.enemyDestination = enemyData.enemyAgent.destination;
    }
}
