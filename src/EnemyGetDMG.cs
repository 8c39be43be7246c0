/*
 * Receives hits on one collider of a zombie and applies them to the EnemyData in its parents, or
 * sets off the parent bomb when the collider is flagged as one. A hit shows blood and alerts the
 * zombie and its neighbours to chase the player. It then subtracts health by head or body rules
 * and either kills the zombie or sometimes plays a hurt reaction.
 */
using UnityEngine;

public class EnemyGetDMG : MonoBehaviour
{
    private EnemyData enemyData;
    private Collider[] enemyColliders;
    /// <summary>
    /// Sets bits 3 and 8, so the alert sphere finds colliders only on layers 3 and 8.
    /// </summary>
    private LayerMask enemyLayer = (1 << 8) | (1 << 3);

    public bool headShoot;
    public bool itBubble;
    public bool itsBomb;

    void Awake()
    {
        enemyData = GetComponentInParent<EnemyData>();
    }

    public void TakeDamage(int dmg)
    {
        if (itsBomb)
        {
            BombExplosion();
            return;
        }
        if (enemyData.enemyDead) return;

        BloodEffect();

        // This is read before the task is overwritten below, so it reflects the zombie's state
        // before this hit.
        bool wasNotFollowing = false;
        if (enemyData.enemyTask != "followToPlayer")
        {
            wasNotFollowing = true;
        }

        if (enemyData.enemyFreeWalkGroup)
        {
            enemyData.timmerToNewTask = 10f;
        }

        if (!enemyData.enemyTutorial)
        {
            enemyData.enemyTask = "followToPlayer";
            EnemyHearYou();
        }

        // A headshot kills a fast zombie outright and costs a big zombie five times the damage:
        // 100 HP and a 10-damage hit leave 50. For any other name a headshot leaves HP unchanged,
        // because the body rule below applies only when headShoot is false.
        if (headShoot && !enemyData.enemyDead)
        {
            if (enemyData.enemyName == "fastzombie")
            {
                enemyData.enemyHP = 0;
            }
            if (enemyData.enemyName == "bigzombie")
            {
                enemyData.enemyHP -= dmg * 5;
            }

            if (enemyData.enemyHP <= 0)
            {
                HeadShootInf();
                EnemyStat.enemyHeadshotKillsStat++;
            }
        }

        if (!headShoot)
        {
            enemyData.enemyHP -= dmg;
        }

        if (enemyData.enemyHP <= 0)
        {
            enemyData.EnemyPlayGetDMGSound();
            enemyData.Death();
        }
        else
        {
            // Random.Range(0, 3) gives 0, 1 or 2, so a surviving zombie that was already chasing
            // flinches with a 1 in 3 chance.
            int hurtRoll = Random.Range(0, 3);
            if (!enemyData.enemyDead && hurtRoll == 0 && wasNotFollowing == false)
            {
                enemyData.EnemyPlayGetDMGSound();
                enemyData.AnimSetGetDMG();
            }
        }        
    }

    void HeadShootInf()
    {
        GameObject headshotPrefab = (GameObject)Resources.Load("Prefub/Headshot");
        GameObject headshot = (GameObject)Instantiate(headshotPrefab, gameObject.transform.position, gameObject.transform.rotation);
        headshot.transform.SetParent(enemyData.enemyCurrentPos, true);
    }

    void BombExplosion()
    {
        BombExplosion bombEx = gameObject.GetComponentInParent<BombExplosion>();
        bombEx.ExplosionStart();
    }

    void BloodEffect()
    {
        string bloodPath = "Prefub/Blood/Blood" + Random.Range(0, 5);
        Instantiate(Resources.Load(bloodPath), gameObject.transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Every collider tagged "ZombieListener" within 15 units on those layers puts its zombie into
    /// chasing with a 10-second timer. This can include the zombie that was hit.
    /// </summary>
    public void EnemyHearYou()
    {
        Collider[] enemyColliders = Physics.OverlapSphere(enemyData.enemyCurrentPos.position, 15f, enemyLayer.value);
        for (int i = 0; i < enemyColliders.Length; i++)
        {
            GameObject hitZombie = enemyColliders[i].gameObject;
            if (hitZombie.tag == "ZombieListener")
            {
                EnemyData listenerData = hitZombie.GetComponentInParent<EnemyData>();
                listenerData.timmerToNewTask = 10f;
                listenerData.enemyTask = "followToPlayer";
            }
        }
    }
}
