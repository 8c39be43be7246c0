/*
 * Sets off a bomb. It hides the bomb model, spawns an explosion effect loaded from Resources at
 * the bomb's position, and applies damage and force within a 9-unit sphere. It then removes the
 * bomb object after 3.5 seconds and increments a static bomb counter. EnemyGetDMG decides which of
 * two sounds plays by whether the blast caught any zombie that was still alive.
 */
using UnityEngine;

public class BombExplosion : MonoBehaviour
{   
    public GameObject bombModel;
     

    public void ExplosionStart()
    {     
        bombModel.SetActive(false);

        GameObject explosionPrefub = (GameObject)Resources.Load("Prefub/Explosive");
        Instantiate(explosionPrefub, gameObject.transform.position, Quaternion.identity);

        // Damage is applied straight away; only the bomb object's removal waits 3.5 seconds.
        EnemyGetDMG();
        Destroy(gameObject, 3.5f);
        EnemyStat.enemyBombStat++;
    }

    public void EnemyGetDMG()
    {
        Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position, 9f);
       

        int i = 0;
        int deadZombie = 0;
        while (i < colliders.Length)
        {
            GameObject getObj = colliders[i].gameObject;
            if (getObj.tag == "Zombie")
            {
                EnemyData enemyScr = getObj.GetComponent<EnemyData>();
                // The count happens before DeathExplosion, so zombies that were already dead still
                // get DeathExplosion and the push but are not counted.
                if (enemyScr.enemyDead == false)
                    {                   
                        deadZombie++;
                    }

                enemyScr.DeathExplosion();

                if (enemyScr.enemyBoomAddForce != null)
                {
                    enemyScr.enemyBoomAddForce.AddExplosionForce(250f, gameObject.transform.position, 9f, 3.0f, ForceMode.Impulse);
                }
               
            }

            if (getObj.tag == "Player")
            {
                // Damage is applied once for each collider tagged Player inside the sphere.
                linksFromObjects.HealthScrS.GetDamage(50);
            }

            i++;
        }

        // For example, two live zombies in range gives deadZombie 2 and the zombie sound; zero
        // gives the plain sound.
        if (deadZombie == 0)
        {
            PlayBoom();
        }
        
        if (deadZombie > 0)
        {
            PlayZombieBoom();
        }
        
        
    }
    private void PlayBoom()
    {
        AudioClip playSound = (AudioClip)Resources.Load("Sounds/explosion");
        // The sound plays at the character's position, not at the bomb's.
        AudioController.PlaySoundAtPosition(playSound, linksFromObjects.CharacterS.transform.position, 1, 1f, -1);
    }

    private void PlayZombieBoom()
    {
        AudioClip playSound = (AudioClip)Resources.Load("Sounds/zombie_explosion");
        AudioController.PlaySoundAtPosition(playSound, linksFromObjects.CharacterS.transform.position, 1, 1f, -1);
    }
}
