/*
 * Walks a zombie whose task is "eatHero" up to its destination. Once there, it freezes the agent,
 * turns the zombie toward Enemy.bodyHero and starts the eating animation, after which Update does
 * nothing more.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyEatHero : MonoBehaviour
{
    private EnemyData enemyData;
    private bool enemyStartEat = false;
    private bool enemyRotateToPos = false;
    public int debugDist = 0;

    void Start()
    {
        enemyData = GetComponent<EnemyData>();
    }

    void Update()
    {
        if (enemyData.enemyDead) return;
        if (enemyStartEat) return;

        if (enemyData.enemyTask == "eatHero")
        {
            // The agent does not move the transform here, so the agent's simulated position is
            // pulled back to the transform every frame.
            enemyData.enemyAgent.nextPosition = transform.position;

            float distHeroDestination = Vector3.Distance(enemyData.enemyDestination, enemyData.enemyCurrentPos.position);
            // Beyond 2.5 units this script leaves movement alone; inside 2.5 it walks the zombie
            // at speed 3 until it is within 0.35.
            if (distHeroDestination < 2.5f && distHeroDestination > 0.35f)
            {
                enemyData.enemyAgent.Resume();   
                enemyData.enemyAgent.speed = 3f;             
                enemyData.AnimSetWalk();
            }

            if (distHeroDestination <= 0.35f)
            {
                enemyData.enemyAgent.updateRotation = false;
                enemyData.enemyAgent.updatePosition = false;
                enemyData.enemyAgent.Stop();
                enemyStartEat = true;
                StartCoroutine(Rotate());
            }
        }
    }

    IEnumerator Rotate()
    {
        yield return new WaitForSeconds(0.5f);

        Vector3 dir = Enemy.bodyHero.position - enemyData.enemyCurrentPos.position;
        Quaternion lookRot = Quaternion.LookRotation(dir);
        // Zeroing x and z leaves only the y and w parts, which makes it a turn about the vertical
        // axis.
        lookRot.x = 0;
        lookRot.z = 0;
        // Applies one slerp step toward the hero, by the fraction 3 × Time.maximumDeltaTime
        // clamped to 1, a single time rather than every frame.
        enemyData.enemyCurrentPos.rotation = Quaternion.Slerp(enemyData.enemyCurrentPos.rotation, lookRot, Mathf.Clamp01(3f * Time.maximumDeltaTime));
        enemyData.AnimSetEatMeat();
    }
}
