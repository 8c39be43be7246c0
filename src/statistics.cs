/*
 * Sends a one-off analytics message the first time the player picks up an aid kit, ammo clip,
 * weapon or bonus outside the tutorial. It also counts deaths in a static total, which is reported
 * when the application loses focus. Each pickup handler unsubscribes itself after reporting, while
 * the bonus handler uses a flag instead.
 */
using UnityEngine;

public class statistics : MonoBehaviour
{
    bool firstBonusGet;

    void Start()
    {
        supportObjectsScript.OnGetAid += AddAid;
        supportObjectsScript.OnGetNewClip += AddAmmo;
        supportObjectsScript.OnGetWeapon += AddGun;
        supportObjectsScript.OnGetBonus += AddBonus;

        healthScript.OnDeathCharacter += Death;

        
    }

    void AddAid()
    {
        if (!linksFromObjects.isTutorial)
        {
            UserAnalytics.PushMessageSent("FindFirst: Aidkit");
            // The handler unsubscribes only after a non-tutorial report, so pickups during the
            // tutorial leave it attached.
            supportObjectsScript.OnGetAid -= AddAid;
        }
    }

    void AddAmmo(weaponType type)
    {
        if (!linksFromObjects.isTutorial)
        {
            UserAnalytics.PushMessageSent("FindFirst: Ammo");
            supportObjectsScript.OnGetNewClip -= AddAmmo;
        }
    }

    void AddGun(weaponType type)
    {
        if (!linksFromObjects.isTutorial)
        {
            UserAnalytics.PushMessageSent("FindFirst: MachineGun");
            supportObjectsScript.OnGetWeapon -= AddGun;
        }
    }

    public void AddBonus()
    {
        if (!linksFromObjects.isTutorial)
        {
            if (!firstBonusGet)
            {
                UserAnalytics.PushMessageSent("FindFirst: Bonus");
                firstBonusGet = true;
            }
        }
    }

    void Death()
    {
        // The count is a static field on resetInfo, so it keeps accumulating across scene reloads
        // for the session.
        resetInfo.deathCount++;
    }

    void OnApplicationFocus (bool hasFocus)
    {
        // No report is sent when focus is lost while linksFromObjects.isAd is set.
        if(!hasFocus && !linksFromObjects.isAd)
        {
            UserAnalytics.PushMessageSent("Deaths on session: " + resetInfo.deathCount.ToString());
        }
    }
}
