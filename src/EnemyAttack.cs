using UnityEngine;
using System.Collections;

public class EnemyAttack : MonoBehaviour {

    EnemyData enemyData;
	float timer;
	

    void Awake ()
    {   
        enemyData = GetComponent <EnemyData> ();
    }


    void Update ()
    {
        
        // Attacks stop once health is exactly 0.
        if(enemyData.enemyDead == true || linksFromObjects.HealthScrS.health == 0)
        {
            return;
        }

        // Если дистанция меньше 1 то есть удар
        if (enemyData.enemyDistancePlayer < 1)
        {
            enemyData.enemyPlayerInRange = true;
        }
        // И наоборот
        if(enemyData.enemyDistancePlayer >= 1)
        {
            enemyData.enemyPlayerInRange = false;
        }

        // Таймер для переодичности атаки
        timer += Time.deltaTime;

        if(timer >= enemyData.enemyTimeBetweenAttacks && enemyData.enemyPlayerInRange && enemyData.enemyDead == false)
        {
            // Если время пришло и атакую и параметр Атаки = true и если дистанция до врага меньше единицы то Атакую
            Attack ();
        }
    }
    
    
    void Attack ()
    {
        // Обнуляем таймер
        timer = 0f;

        if (linksFromObjects.HealthScrS.health > 0)
		{

            // Играем анимации
            enemyData.enemyAttackAnimationInProgress = true;

            StartCoroutine(NowPlayingAttackAnimation());

            enemyData.AnimSetAttack();
            
            

            // Проверить дистанцию и забить
            // запуск корутины
            StartCoroutine (EnemySentDMG());


            enemyData.EnemyPlayAttackSound();
          
        }
    }


    IEnumerator EnemySentDMG()
    {
        // The hit lands 0.5 s after the swing if the zombie still lives. The player's distance is
        // not checked again.
        yield return new WaitForSeconds(0.5f);
        
        // Если зомби мертв это уже не зомби так что не работаем
        if (enemyData.enemyDead == false)
        {
            linksFromObjects.HealthScrS.GetDamage(enemyData.enemyDamage);
        }
    }

    IEnumerator NowPlayingAttackAnimation()
    {
        // The attack animation flag stays true for 1.4 s after each swing.
        yield return new WaitForSeconds(1.4F);
        enemyData.enemyAttackAnimationInProgress = false;
    }

}
