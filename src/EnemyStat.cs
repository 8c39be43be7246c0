/*
 * Collects run-wide counters in static fields that the enemy scripts increment, and reports them
 * when the player character dies. The death event triggers GetStat, which waits 0.1 seconds before
 * SentStat runs. SentStat copies the wave and score values from Enemy, pushes one Russian-language
 * analytics message per counter, and then zeroes everything.
 */
using UnityEngine;

public class EnemyStat : MonoBehaviour {

    public static int enemyBombStat = 0;
    public static int enemyNumWaveStat = 0;
    public static int enemyKillsWaveStat = 0;
    public static int enemyKillsFreewalkStat = 0;
    public static int enemyKillsByBombStat = 0;
    public static int enemyHeadshotKillsStat = 0;
    public static int enemyScoreStat = 0;
    public static int enemyMaxScoreStat = 0;

    void Awake()
    {
        // GetStat runs each time OnDeathCharacter is raised.
        healthScript.OnDeathCharacter += GetStat;
    }

    public void GetStat()
    {
        // Invoke looks up the method by name, so this string must match SentStat's name.
        Invoke("SentStat", 0.1f);
    }

    void SentStat()
    {
        enemyNumWaveStat = Enemy.enemyCurrentNumWave;
        enemyScoreStat = Enemy.enemyScores;
        enemyMaxScoreStat = Enemy.enemyMaxScores;
        string message = "Количество взорванных бомб: " + enemyBombStat;
        if (enemyBombStat > 0)
        {
            UserAnalytics.PushMessageSent(message);
        }

        // The wave number is always sent; every other message is skipped when its count is zero.
        message = "Игрок дошел до волны №: " + enemyNumWaveStat;
        UserAnalytics.PushMessageSent(message);

        message = "Набрано очков: " + enemyScoreStat;
        if (enemyScoreStat > 0)
        {
            UserAnalytics.PushMessageSent(message);
        }

        message = "Набрано максимум очков: " + enemyMaxScoreStat;
        if (enemyMaxScoreStat > 0)
        {
            UserAnalytics.PushMessageSent(message);
        }

        message = "Убито зомби из волны: " + enemyKillsWaveStat;
        if (enemyKillsWaveStat > 0)
        {
            UserAnalytics.PushMessageSent(message);
        }

        message = "Убито зомби не из волны: " + enemyKillsFreewalkStat;
        if (enemyKillsFreewalkStat > 0)
        {
            UserAnalytics.PushMessageSent(message);
        }

        message = "Количество убийств в голову: " + enemyHeadshotKillsStat;
        if (enemyHeadshotKillsStat > 0)
        {
            UserAnalytics.PushMessageSent(message);
        }

        message = "Убито зомби взрывами: " + enemyKillsByBombStat;
        if (enemyKillsByBombStat > 0)
        {
            UserAnalytics.PushMessageSent(message);
        }

        // Zeroing here makes each report cover only what happened since the previous one.
        ClearStat();
    }

    private void ClearStat()
    {
        enemyBombStat = 0;
        enemyNumWaveStat = 0;
        enemyKillsWaveStat = 0;
        enemyKillsFreewalkStat = 0;
        enemyKillsByBombStat = 0;
        enemyHeadshotKillsStat = 0;
        enemyScoreStat = 0;
        enemyMaxScoreStat = 0;
    }
}
