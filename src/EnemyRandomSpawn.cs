/*
 * Keeps the free-walk zombie population topped up. While Enemy allows free spawning and fewer than
 * enemyMaximum are alive, each frame it picks a spawn point at least 40 m from the player and
 * creates one zombie near it. The big or fast prefab is chosen by percentage, and the new zombie
 * is placed under units with a random facing.
 */
using UnityEngine;

public class EnemyRandomSpawn : MonoBehaviour
{
    private Vector3 getPos;
    private int rndPoint;

    public int enemyMaximum = 10;
    public int enemyChanceSpawnBigPercent = 10;

    private EnemyData enemyData;
    private Transform playerPosition;
    private GameObject lastCreatedOBJ;
    public Transform units;

    void Start()
    {
        playerPosition = linksFromObjects.CharacterS.GetComponent<Transform>();
    }

    void Update()
    {
        if (Enemy.enemyStartSpawnFreeZombie && Enemy.enemyFreeZombieCount < enemyMaximum)
        {
            GetRandomPoint();
        }
    }

    void SpawnFreeWalkZombie()
    {
        // Counted before creation, and AddScore lowers it when a free-walk zombie dies. rndPoint
        // must already be set by GetRandomPoint.
        Enemy.enemyFreeZombieCount++;

        getPos = Enemy.enemySpawnPoints[rndPoint].position;
        getPos += new Vector3(Random.Range(-3.5f, 3.5f), 0f, Random.Range(-3.5f, 3.5f));

        //Spawn rate of Types of Zombie
        int rnd = Random.Range(0, 99);
        // Random.Range(0, 99) returns 0 to 98, so the default of 10 picks a big zombie for 10 of
        // 99 values, about 10.1 percent.
        if (rnd < enemyChanceSpawnBigPercent)
        {
            GameObject loadEnemys = (GameObject)Resources.Load("Prefub/BigFreeZombie");
            lastCreatedOBJ = (GameObject)Instantiate(loadEnemys, getPos, Enemy.enemySpawnPoints[rndPoint].rotation);
        }
        else
        {
            GameObject loadEnemys = (GameObject)Resources.Load("Prefub/FastFreeZombie");
            lastCreatedOBJ = (GameObject)Instantiate(loadEnemys, getPos, Enemy.enemySpawnPoints[rndPoint].rotation);
        }

        // Because worldPositionStays is false, getPos is kept as a local position under units.
        lastCreatedOBJ.transform.SetParent(units, false);
        Transform lastZombieTransform = lastCreatedOBJ.GetComponent<Transform>();
        lastZombieTransform.rotation = Quaternion.Euler(0, Random.Range(0.0f, 360.0f), 0);
    }

    /// <summary>
    /// Picks a random spawn point and tries again, by recursion, until one is at least 40 m from
    /// the player. After as many tries as there are points, Update tries again next frame.
    /// </summary>
    void GetRandomPoint(int attempt = 0)
    {
        rndPoint = Random.Range(0, Enemy.enemySpawnPoints.Length);
        float distanceToPlayer = Vector3.Distance(playerPosition.position, Enemy.enemySpawnPoints[rndPoint].position);
        // The 40 m test uses the point itself; the offset of up to ±3.5 units added at spawn can
        // bring the zombie up to about 4.95 m nearer.
        if (distanceToPlayer < 40f)
        {
            if (attempt < Enemy.enemySpawnPoints.Length) GetRandomPoint(attempt + 1);
        }
        else if (distanceToPlayer >= 40f)
        {
            SpawnFreeWalkZombie();
        }
    }
}
