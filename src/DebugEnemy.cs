/*
 * When startDebug is ticked, this calls Death every frame on this object's EnemyData for as long
 * as enemyDead is true.
 */
using UnityEngine;

public class DebugEnemy : MonoBehaviour {

    public bool startDebug = false;

    EnemyData enemyData;

    void Awake()
    {
        enemyData = this.GetComponent<EnemyData>();

    }

    void Update()
    {
        if (startDebug == true)
        {
            if (enemyData.enemyDead == true)
            {
                enemyData.Death();
                
            }
        }
    }
}
