/*
 * Holds one weapon's ammo counts and status and produces its shot effects. Shot spends a round and
 * spawns a shell and muzzle flash, OnEndReload moves rounds from the reserve into the magazine,
 * and AddClip and AddWeapon update the reserve and status. Status moves between Ready, NeedReload
 * and Empty according to ammoCurrent and ammoTotal. Ammo changes reach listeners when
 * RefreshAmmoBar raises OnRefreshAmmo.
 */
using UnityEngine;

[System.Serializable]
public class weaponInfo
{
    public weaponType weapon;
    [HideInInspector] public int ammoCurrent;
    public int ammoMax, ammoTotal;
    public int damage;
    public float time;
    [HideInInspector] public float ratioForIK;

    [SerializeField] Transform bulletStart;
    [SerializeField] Transform cartridge;
    GameObject fireFlash;
    [SerializeField] GameObject weaponGO;

    [SerializeField] AudioClip shootSound;
    [SerializeField] public AudioClip reloadSound;
    public weaponStatus status;

    public event uiController.RefreshAmmoHandler OnRefreshAmmo;

    public void Initialise()
    {
        // Starts with a full magazine. ammoTotal keeps its serialized value as the reserve.
        ammoCurrent = ammoMax;
        // FireFlash is indexed by the weapon enum value, so its order must match the enum.
        fireFlash = linksFromObjects.FireFlash[(int)weapon];
        switch (weapon)
        {
            case weaponType.Pistol:
                // ratioForIK scales the camera-forward offset of the look-at target in
                // shootScript.OnAnimatorIK.
                ratioForIK = 10;
                break;
            case weaponType.Gun:
                ratioForIK = 5;
                break;
            default:
                ratioForIK = 10;
                break;
        }
    }

    public void AddClip ()
    {
        // An empty weapon becomes usable again: NeedReload if the magazine is empty, Ready
        // otherwise. One full magazine (ammoMax) is added to the reserve, so ammoMax 12 with
        // ammoTotal 0 gives 12.
        if (status == weaponStatus.Empty)
        {
            if (ammoCurrent == 0)
            {
                status = weaponStatus.NeedReload;
            }
            else status = weaponStatus.Ready;
        }
        ammoTotal += ammoMax;
    }

    public void Shot (float dist, Vector3 point)
    {
        Vector3 bulletStartPos = bulletStart.position;
        ammoCurrent--;
        RefreshAmmoBar();

        GameObject tmpVar = Object.Instantiate(linksFromObjects.pistCartridgeS, cartridge.position, Quaternion.identity) as GameObject;
        tmpVar.transform.SetParent(shootScript.tempPool.transform);
        Physics.IgnoreCollision(tmpVar.GetComponent<Collider>(), linksFromObjects.CharacterS.GetComponent<Collider>());
        tmpVar.GetComponent<Rigidbody>().AddForce(cartridge.TransformDirection(100, 20, 0));
        Object.Destroy(tmpVar, 2);
        tmpVar = Object.Instantiate(fireFlash, bulletStartPos, Quaternion.identity) as GameObject;
        tmpVar.transform.SetParent(shootScript.tempPool.transform);
        
        // The tracer shows only for hits farther than 5 units. It is a single shared object that
        // is moved to the muzzle, with its second point set 4 units along the direction to the
        // hit.
        if (dist > 5)
        {
            tmpVar = linksFromObjects.TraceBullet;
            tmpVar.transform.position = bulletStartPos;
            tmpVar.GetComponent<LineRenderer>().SetPosition(1, Vector3.Normalize(point - bulletStartPos) * 4);
            tmpVar.SetActive(true);
        }
        Debug.DrawLine(bulletStartPos, point, Color.white, 1);
        linksFromObjects.CharAC.PlaySoundExternal(shootSound);
        // After the last round, the status becomes NeedReload if reserve ammo remains and Empty
        // otherwise.
        if (ammoCurrent == 0 && ammoTotal > 0)
        {
            status = weaponStatus.NeedReload;
        }
        if (ammoCurrent == 0 && ammoTotal == 0)
        {
            status = weaponStatus.Empty;
        }

    }

    public void OnEndReload()
    {
        // counter is the number of rounds missing from the magazine. For example, with ammoMax 30,
        // ammoCurrent 10 and ammoTotal 5, counter is 20, so the magazine becomes 15 and the
        // reserve 0. With ammoTotal 50, the magazine fills to 30 and the reserve drops to 30.
        int counter = ammoMax - ammoCurrent;

        if (ammoTotal < counter)
        {
            ammoCurrent += ammoTotal;
            ammoTotal = 0;
        }
        else
        {
            ammoCurrent = ammoMax;
            // In this branch only, the Pistol refills without drawing on ammoTotal.
            if (weapon != weaponType.Pistol)
            {
                ammoTotal -= counter;
            }
        }

        if (status != weaponStatus.NotAvailable)
        {
            status = weaponStatus.Ready;
        }

        RefreshAmmoBar();
    }

    public bool ReloadCheck ()
    {
        // Turns Empty into NeedReload when the magazine is empty and reserve ammo exists. It then
        // reports whether a reload is possible: the magazine is not full and the status is not
        // Empty.
        if (ammoTotal > 0 && status == weaponStatus.Empty && ammoCurrent == 0)
        {
            status = weaponStatus.NeedReload;
        }
        if (ammoCurrent != ammoMax && status != weaponStatus.Empty)
        {
            return true;
        }
        else return false;
    }

    public void SetActive (bool active)
    {
        weaponGO.SetActive(active);
    }

    public void AddWeapon()
    {
        
        status = weaponStatus.Ready;
        if (ammoCurrent == 0 && ammoTotal == 0)
        {
            status = weaponStatus.Empty;
        }
        if (ammoCurrent == 0 && ammoTotal > 0)
        {
            status = weaponStatus.NeedReload;
        }
    }

    public void RefreshAmmoBar ()
    {
        OnRefreshAmmo(ammoCurrent, ammoMax, ammoTotal, weapon);
    }

    public void UnsubscribeEvent ()
    {
        // Drops every handler. shootScript calls this from OnDestroy.
        OnRefreshAmmo = null;
    }
}
