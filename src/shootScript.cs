/*
 * Drives the player's weapon handling. While the player aims and the weapon is Ready, it raycasts
 * from the screen centre at a fixed interval, damages any EnemyGetDMG it hits, and starts a reload
 * or plays a no-ammo sound depending on the weapon status. It listens to UI events for weapon
 * cycling, aim toggling and manual reload, and to pickup events for new weapons and clips.
 * charState.weapState sequences the flow: ChangeMask blends animator layer 2 in or out and sets
 * Preparing or Ready, Reload holds until ReloadEnd runs, and Change holds until the change pose on
 * layer 2 is left. An idle timer reloads automatically.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class shootScript : MonoBehaviour
{
    EnemyGetDMG enScr;
    /// <summary>
    /// timeLayerChange is the layer blend time in seconds. timeLayerChangeC, set in Start, is its
    /// reciprocal, which lets ChangeMask map remaining time to a 0..1 weight. For example, 0.25 s
    /// gives 4, so 0.1 s remaining gives 0.4.
    /// </summary>
    float timeLayerChange = 0.25f;
    float timeLayerChangeC;
    [HideInInspector] public bool isShoot;
    /// <summary>
    /// The aim raycast runs every 0.05 s rather than every frame, and reaches up to rayLength
    /// units.
    /// </summary>
    float raycastUpdateTime = 0.05f;
    float raycastUpdateTimer;
    float rayLength = 40;
    /// <summary>
    /// Seconds until the next shot is allowed. It is set from currentWeap.time.
    /// </summary>
    float shootTimer;
    bool noAmmoSoundPlayed;
    bool weaponModelsSwapped;

    /// <summary>
    /// Static parent for spawned shells and flashes. weaponInfo.Shot reaches it through the class.
    /// </summary>
    public static GameObject tempPool;
    Animator anim;

    /// <summary>
    /// Indexed by weaponType. ChangeWeapon, GetNewClip and AddNewWeapon use the enum value as the
    /// list index, so the list order must match the enum.
    /// </summary>
    public List<weaponInfo> weaponList;
    weaponInfo previousWeap;

	public weaponInfo currentWeap;
	public characterState charState;
  
    Vector3 centerOfScreen;
    [HideInInspector] public int countAvailableWeapons;

    /// <summary>
    /// Current blend weight, shared by layer 2 and the look-at IK weight.
    /// </summary>
    float ikCounter;
    Vector3 vec3forw = Vector3.forward;

    /// <summary>
    /// Seconds since the last shot or reload while the magazine is not full. When it passes
    /// timeToReload, an automatic reload starts.
    /// </summary>
    float timerToReload;
    float timeToReload = 5;

    /// <summary>
    /// Lets the tutorial call after an automatic reload happen at most once per instance.
    /// </summary>
    bool oneAd;

    public delegate void ChangeWeaponHandler();
    public delegate void GetWeaponHandler (weaponType type);
    public delegate void GetNewClipHandler(weaponType type);
    public delegate void EndChangeShootModeHandler(bool FogMode);
    public delegate void ReloadPlayerHandler();
    public delegate void ChangeShootMode();

    public static event EndChangeShootModeHandler OnEndChangeShootMode;

    private void OnDestroy()
    {
        // The static event's handlers would otherwise persist across scene reloads. Each weapon's
        // ammo event is cleared as well.
        OnEndChangeShootMode = null;
        foreach (weaponInfo weap in weaponList)
        {
            weap.UnsubscribeEvent();
        }
    }

    void Start()
    {
        foreach (weaponInfo weap in weaponList)
        {
            weap.Initialise();
            // Counts the weapons usable from the start. ChangeWeapon needs more than one.
            if(weap.status != weaponStatus.NotAvailable)
            {
                countAvailableWeapons++;
            }
        }
		charState = new characterState();
		// The first list entry is the starting weapon, whatever its status.
		currentWeap = weaponList [0];
        timeLayerChangeC = 1 / timeLayerChange;

        uiController.OnChangeWeapon += ChangeWeapon;
        uiController.OnChangeMode += ShootModeChange;
        uiController.OnReloadPlayer += ReloadPlayer;
        supportObjectsScript.OnGetWeapon += AddNewWeapon;
        supportObjectsScript.OnGetNewClip += GetNewClip;

        tempPool = new GameObject("TempObjects");

        currentWeap.RefreshAmmoBar();

        anim = gameObject.GetComponent<Animator>();
        // The screen centre is taken once here, and the aim ray always uses it.
        centerOfScreen = new Vector3(Screen.width / 2, Screen.height / 2, 0);

    }

    void Update()
    {
		if (linksFromObjects.HealthScrS.health > 0)
		{
			// The timer grows only while the magazine is not full and reserve ammo remains. A shot
			// or a finished reload resets it. For example, 5 s without a shot triggers
			// ReloadPlayer.
			if (currentWeap.ammoCurrent != currentWeap.ammoMax && currentWeap.ammoTotal > 0)
			{
				timerToReload += Time.deltaTime;
				if (timerToReload > timeToReload)
				{
					timerToReload = 0;
					ReloadPlayer();
                    // After an automatic reload, when the listed flags and the ad check allow it,
                    // starts the tutorial once.
                    if (!linksFromObjects.GunAdEvent && Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial() && !oneAd && !linksFromObjects.isTutorial)
                    {
                        oneAd = true;
                        linksFromObjects.CharacterS.GetComponent<tutorial>().StartTutorial(false, true, false);
                    }
				}
			}
			// While a switch happens during aiming, the models swap when layer 2 reaches the idle
			// change pose, and Ready returns when it leaves that pose. weaponModelsSwapped keeps each
			// step to once.
			if (isShoot && charState.weapState == weaponState.Change)
			{
				if (anim.GetCurrentAnimatorStateInfo(2).shortNameHash == AnimHashes.Animations.IdlePoseOnChangeWeapon && !weaponModelsSwapped)
				{
					previousWeap.SetActive(false);
					currentWeap.SetActive(true);
					weaponModelsSwapped = true;
				}
				if (anim.GetCurrentAnimatorStateInfo(2).shortNameHash != AnimHashes.Animations.IdlePoseOnChangeWeapon && weaponModelsSwapped)
				{
					weaponModelsSwapped = false;
					charState.weapState = weaponState.Ready;
				}
			}

			if (isShoot && charState.weapState == weaponState.Ready && !charState.charDamage)
			{
				// The whole block runs at most once per raycastUpdateTime, which also limits
				// shooting. A weapon whose time is below 0.05 fires no faster than the raycast.
				if (raycastUpdateTimer <= 0)
				{
					raycastUpdateTimer = raycastUpdateTime;
					RaycastHit rayHit;
					Ray ray = linksFromObjects.MainCamera.ScreenPointToRay(centerOfScreen);
					if (Physics.Raycast(ray, out rayHit, rayLength))
					{
						// enScr is null for hits without EnemyGetDMG. In that case the status
						// checks still run, but no shot is fired.
						enScr = rayHit.collider.GetComponent<EnemyGetDMG>();
						if (currentWeap.status == weaponStatus.Empty)
						{
							// noAmmoSoundPlayed lets the no-ammo sound play once until a shot or a
							// miss resets it.
							if (!noAmmoSoundPlayed)
							{
								noAmmoSoundPlayed = true;
								shootTimer = 0;
								linksFromObjects.CharAC.PlaySound(SoundsLibrary.NoAmmo);
							}
						}
						// There is no ChangeMask call on this path, because it only runs while
						// aiming.
						if (currentWeap.status == weaponStatus.NeedReload)
						{
							noAmmoSoundPlayed = false;
							charState.weapState = weaponState.Reload;
							shootTimer = 0;
							anim.SetTrigger(AnimHashes.Parameters.Reload);
							linksFromObjects.CharAC.PlaySoundExternal(currentWeap.reloadSound);
						}
						// Fires only when the cooldown has elapsed, both weapon and character are
						// Ready, and an enemy was hit. A hit on scenery spends no ammo.
						if (shootTimer <= 0 && currentWeap.status == weaponStatus.Ready && charState.weapState == weaponState.Ready && enScr != null)
						{
							timerToReload = 0;
							noAmmoSoundPlayed = false;
							shootTimer = currentWeap.time;
							enScr.TakeDamage(currentWeap.damage);
							currentWeap.Shot(rayHit.distance, rayHit.point);

							anim.SetTrigger(AnimHashes.Parameters.Shot);
						}
					}
					else
					{
						noAmmoSoundPlayed = false;
					}
				}
				// Both timers tick only while aiming and Ready, so the cooldown pauses during a
				// reload or a weapon change.
				raycastUpdateTimer -= Time.deltaTime;
				if (shootTimer > 0)
				{
					shootTimer -= Time.deltaTime;
				}
			}
		}
    }

    //Обеспечивает наведение персонажа по направлению камеры
    //Корректирует анимации при стрельбе из положения стоя, на ходу

    void OnAnimatorIK()
    {
        // The look-at target is the character position plus camera forward, scaled by the weapon's
        // ratioForIK. Its weight follows ikCounter, so the turn toward the camera grows as layer 2
        // blends in. No weight is set while charDamage is true.
        anim.SetLookAtPosition(transform.position + linksFromObjects.MainCameraTr.TransformDirection(vec3forw) * currentWeap.ratioForIK);
        if (isShoot && !charState.charDamage)
        {
            anim.SetLookAtWeight(ikCounter, 1f, 0.5f, 0f, 1f);
        }
        if (!isShoot && !charState.charDamage)
        {
            anim.SetLookAtWeight(ikCounter, 1f, 0.5f, 0f, 1f);
        }
    }
    //Перезарядка
    void ReloadPlayer()
    {
        // ReloadCheck can also turn Empty into NeedReload. The Reload guard prevents a second
        // reload while one is running. When not aiming, ChangeMask(true) blends layer 2 in but
        // leaves the state at Reload, because isShoot is false.
        if (currentWeap.ReloadCheck() && charState.weapState != weaponState.Reload)
        {
            charState.weapState = weaponState.Reload;
            shootTimer = 0;
            if (!isShoot)
            {

                StartCoroutine(ChangeMask(true));
            }
            linksFromObjects.CharAC.PlaySoundExternal(currentWeap.reloadSound);
            anim.SetTrigger(AnimHashes.Parameters.Reload);
        }
    }

    public void GetNewClip (weaponType type)
    {
        // The clip goes to the weapon of that type even when it is not held. The ammo bar is
        // refreshed only for the held weapon.
        weaponList[(int)type].AddClip();
        if (type == currentWeap.weapon)
        {
            currentWeap.RefreshAmmoBar();
        }
        linksFromObjects.CharAC.PlaySound(SoundsLibrary.GetAmmo);
    }

    void ReloadEnd ()
    {
        // Moves ammo into the magazine. Then the state returns to Ready when aiming, or to
        // Preparing with layer 2 blended out otherwise.
        currentWeap.OnEndReload();
        currentWeap.RefreshAmmoBar();
        if (isShoot)
        {
            charState.weapState = weaponState.Ready;
        }
        else
        {
            charState.weapState = weaponState.Preparing;
            StartCoroutine(ChangeMask(false));
        }
        timerToReload = 0;
    }

    void ChangeWeapon ()
    {
        if (countAvailableWeapons > 1 && charState.weapState != weaponState.Change)
        {
            // Cycles forward through the list, wrapping to 0 after the last index and skipping
            // NotAvailable entries. For example, with 3 weapons, current index 2 and index 0
            // unavailable, next goes 3 → 0 → 1.
            int next = (int)currentWeap.weapon;
            do
            {
                next++;
                if (next + 1 > weaponList.Count)
                {
                    next = 0;
                }
            } while (weaponList[next].status == weaponStatus.NotAvailable);

            previousWeap = currentWeap;
            currentWeap = weaponList[next];
            // When not aiming, the models swap at once. When aiming, Update swaps them at the
            // change pose.
            if (!isShoot)
            {
                previousWeap.SetActive(false);
                currentWeap.SetActive(true);
            }
            shootTimer = 0;
            currentWeap.RefreshAmmoBar();
            anim.SetInteger(AnimHashes.Parameters.Weapon, (int)currentWeap.weapon);
            anim.SetTrigger(AnimHashes.Parameters.ChangeWeapon);
            if (isShoot)
            {
                anim.SetTrigger(AnimHashes.Parameters.ChangeWeapon);
                charState.weapState = weaponState.Change;
            }
            // A reload interrupted by a switch while not aiming ends here. ChangeMask(false) sets
            // Preparing immediately and blends layer 2 out.
            if (!isShoot && charState.weapState == weaponState.Reload)
            {
                StartCoroutine(ChangeMask(false));
            }
        }
    }

    public void AddNewWeapon (weaponType type)
    {
        // Picking up a weapon that is already owned counts as a clip for it.
        if (weaponList[(int)type].status == weaponStatus.NotAvailable)
        {
            weaponList[(int)type].AddWeapon();
            linksFromObjects.UIControllerS.changeWeaponI.gameObject.SetActive(true);
            countAvailableWeapons++;
            linksFromObjects.CharAC.PlaySound(SoundsLibrary.GetAmmo);
        }
        else GetNewClip(type);
    }
    //Настройка положения самой камеры, и переключение режимов игры (Стрельба, бег)
    private void ShootModeChange ()
    {
        // Toggles only when the camera is at Standart on entry or at Shoulder on exit, so
        // presses during the camera move are ignored.
        if (!isShoot && linksFromObjects.CamContrS.camPos == cameraPosition.Standart || isShoot && linksFromObjects.CamContrS.camPos == cameraPosition.Shoulder)
        {
            isShoot = !isShoot;
            StartCoroutine(linksFromObjects.CamContrS.ChangeCameraPositionOnShoulder(isShoot));
            // During a reload the layer is left as it is. ReloadEnd then sets Ready or blends the
            // layer out, depending on the new isShoot.
            if(charState.weapState != weaponState.Reload)
            {
                StartCoroutine(ChangeMask(isShoot));
            }
            anim.SetBool(AnimHashes.Parameters.Shooting, isShoot);
            OnEndChangeShootMode(isShoot);
        }
    }

    // Плавное включение и выключение использования слоя анимации для стрельбы из положения стоя.
    IEnumerator ChangeMask(bool mode)
    {
        if (!mode)
        {
            // Leaving aim sets Preparing at once, before the blend starts.
            charState.weapState = weaponState.Preparing;
        }
        float timer = timeLayerChange;
        do
        {
            // The weight moves between 0 and 1 over timeLayerChange, one step per frame. The timer
            // is clamped at 0, so the final weight is exactly 1 or 0.
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                timer = 0;
            }
            if (mode)
            {
                ikCounter = 1 - timer * timeLayerChangeC;
                anim.SetLayerWeight(2, ikCounter);
            }
            else
            {
                ikCounter = timer * timeLayerChangeC;
                anim.SetLayerWeight(2, ikCounter);
            }
            yield return null;
        } while (timer > 0);
        // Sets Ready only if the player is still aiming when the blend ends. An aim toggle made
        // mid-blend therefore does not leave the state at Ready.
        if (mode && isShoot)
        {
            charState.weapState = weaponState.Ready;
        }
    }
}
