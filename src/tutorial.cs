/*
 * Runs the first-session tutorial as a step machine and then offers a machine gun in exchange for
 * an ad. On its first Update it either asks whether to train or, on a replay, goes straight to the
 * ad offer. Each tutorialSteps call runs the actions for the current value of steps, shows that
 * step's text and then increments steps. The event handlers subscribed at step 1 (view touch,
 * tutorial click, mode change, weapon change, pickups, zombie deaths) each call tutorialSteps only
 * when steps holds the value they wait for, so the player has to finish the steps in order. When
 * training ends or is declined, StartTutorial and StartAfterGunAd handle the ad prompt, restore
 * the HUD and start normal enemy spawning.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;

public class tutorial : MonoBehaviour
{
    /// <summary>
    /// Holds the number of the next step tutorialSteps will run. It starts at 1 and reaches 11
    /// after the final step.
    /// </summary>
    private int steps = 1;
    /// <summary>
    /// Counts tutorial pickups reported by supportObjectsScript. The third pickup ends the
    /// collecting step.
    /// </summary>
    private int tutorialCollect = 0;
    /// <summary>
    /// Set by the first right-touchpad movement. It starts the 3-second wait once steps is 3.
    /// </summary>
    private bool viewTouched = false;
    public delegate void TutorialClickHandler();
    public delegate void TutorialAnswerHandler(bool value, bool repeat, bool manualStart);
    public delegate void TutorialPickupHandler();

    /// <summary>
    /// Scene colliders turned on at step 5. They are destroyed whenever the tutorial is declined or
    /// finished.
    /// </summary>
    public GameObject CollidersTutorial;

    [SerializeField]
    private Transform zombTr;

    private float viewTimer = 0;
    private bool started = false;

    private GameObject pointMeat;
    private bool initZombi = false;


    void Update()
    {
        // Runs the start logic once, on the first frame, rather than in Start.
        if (!started)
        {
            started = true;
            if (!resetInfo.isReset) //Новая игра
            {
                TutorialRequest();
            }
            else // Переигровка
            {
                // On a replay the tutorial is skipped. The player gets the gun-ad offer with the
                // prompt UI rebuilt (repeat true), and the vote UI object is destroyed.
                StartTutorial(false, true);
                Destroy(linksFromObjects.UIControllerS.voteS.gameObject);
            }
        }
        // viewTouched may already be true during step 2, but time is only counted once step 3 is
        // reached. After more than 3 seconds the aiming-mode instruction is shown.
        if (steps == 3 && viewTouched)
        {
            viewTimer += Time.deltaTime;
            if (viewTimer > 3)
            {
                viewTimer = 0;
                tutorialSteps();
            }
        }
    }

    /// <summary>
    /// Shows the train yes/no prompt and hides the gameplay controls. The player's answer reaches
    /// StartTutorial through OnClickYesOrNo.
    /// </summary>
    private void TutorialRequest() // Новая игра
    {
        linksFromObjects.isTutorial = true;
        linksFromObjects.UIControllerS.tutorialT.gameObject.SetActive(true);
        linksFromObjects.UIControllerS.tutorialNoT.gameObject.SetActive(true);
        linksFromObjects.UIControllerS.tutorialYesT.gameObject.SetActive(true);
        // The prompt text is kept from catching clicks here. StartTutorial turns this on for the
        // steps, and eventTutorial turns it off again after steps 2 and 10.
        linksFromObjects.UIControllerS.tutorialT.raycastTarget = false;
        linksFromObjects.UIControllerS.shootModeI.gameObject.SetActive(false);
        linksFromObjects.UIControllerS.changeWeaponI.gameObject.SetActive(false);
        linksFromObjects.UIControllerS.touchMoveI.gameObject.SetActive(false);
        linksFromObjects.UIControllerS.touchViewI.gameObject.SetActive(false);
        linksFromObjects.UIControllerS.waveI.gameObject.SetActive(false);
        linksFromObjects.UIControllerS.ammoPistolT.gameObject.SetActive(false);
        uiController.OnClickYesOrNo += StartTutorial;
        //Texts
        linksFromObjects.UIControllerS.tutorialYesT.text = languageTutorial(-1);
        linksFromObjects.UIControllerS.tutorialNoT.text = languageTutorial(-2);
        linksFromObjects.UIControllerS.tutorialT.text = languageTutorial(-3);//"Do you want to start training?";

    }

    /// <summary>
    /// Handles the answer to the train prompt, and is also called directly on a replay and after
    /// step 10. Yes starts step 1. No leads to the gun-ad offer if an ad is loaded; otherwise it
    /// resumes play at once.
    /// </summary>
    public void StartTutorial(bool value, bool repeat = false, bool manualStart = false)
    {
        // The handler is removed first because StartAfterGunAd subscribes to the same yes/no event
        // below. Without this, answering the ad prompt would also re-enter StartTutorial.
        uiController.OnClickYesOrNo -= StartTutorial;

        if (value)
        {
            linksFromObjects.UIControllerS.tutorialT.raycastTarget = true;
            linksFromObjects.UIControllerS.waveI.gameObject.SetActive(true);
            linksFromObjects.UIControllerS.tutorialYesT.gameObject.SetActive(false);
            linksFromObjects.UIControllerS.tutorialNoT.gameObject.SetActive(false);
            linksFromObjects.UIControllerS.waveT.text = languageTutorial(0); //"Tutorial";
            tutorialSteps();
        }
        else
        {
            if (Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial())
            {
                linksFromObjects.UIControllerS.tutorialT.text = languageTutorial(-4);
                // On a replay or after the last step, the prompt widgets are hidden or relabelled,
                // so here they are shown again, resized to 500 wide and moved to (-150, -50).
                if(repeat)
                {
                    linksFromObjects.isTutorial = true;
                    linksFromObjects.UIControllerS.tutorialYesT.text = languageTutorial(-1);
                    linksFromObjects.UIControllerS.tutorialNoT.text = languageTutorial(-2);

                    RectTransform rt = linksFromObjects.UIControllerS.tutorialYesT.GetComponent<RectTransform>();
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500);
                    rt.anchoredPosition = new Vector2(-150, -50);
                    rt.GetComponentInChildren<UnityEngine.UI.Image>().GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500);
                    linksFromObjects.UIControllerS.tutorialNoT.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, -50);

                    linksFromObjects.UIControllerS.tutorialT.gameObject.SetActive(true);
                    linksFromObjects.UIControllerS.tutorialT.raycastTarget = false;
                    linksFromObjects.UIControllerS.tutorialNoT.gameObject.SetActive(true);
                    linksFromObjects.UIControllerS.tutorialYesT.gameObject.SetActive(true);
                    linksFromObjects.UIControllerS.shootModeI.gameObject.SetActive(false);
                    linksFromObjects.UIControllerS.changeWeaponI.gameObject.SetActive(false);
                    linksFromObjects.UIControllerS.touchMoveI.gameObject.SetActive(false);
                    linksFromObjects.UIControllerS.touchViewI.gameObject.SetActive(false);
                    linksFromObjects.UIControllerS.waveI.gameObject.SetActive(false);
                    linksFromObjects.UIControllerS.ammoPistolT.gameObject.SetActive(false);
                }
                // The next yes/no answer goes to StartAfterGunAd. Gameplay is frozen with
                // timeScale 0 and the pause button is hidden until that answer arrives.
                uiController.OnClickYesOrNo += StartAfterGunAd;
                Destroy(CollidersTutorial);
                Time.timeScale = 0;
                linksFromObjects.UIControllerS.pauseI.gameObject.SetActive(false);
                return;
            }
            else
            {
                //Если нет рекламы - реклама - прыг
                Destroy(CollidersTutorial);
                // With no ad loaded the offer is skipped, and play resumes as if the player had
                // answered No.
                StartAfterGunAd(false,false,false);
                UserAnalytics.PushMessageSent("Ads: Don't show on gun event");
            }
        }
    }

    /// <summary>
    /// Handles the answer to the gun-ad prompt. No (value false) restores time and the HUD, ends
    /// tutorial mode and starts enemies. Yes shows a rewarded video, or else an interstitial, then
    /// grants the gun and a clip for it.
    /// </summary>
    public void StartAfterGunAd(bool value, bool repeat = false, bool manualStart = false)
    {
        uiController.OnClickYesOrNo -= StartAfterGunAd;
        // When the caller passes manualStart true, GunAdEvent is set before branching, so the No
        // branch below will also destroy this component.
        if (manualStart)
        {
            linksFromObjects.GunAdEvent = true;
        }
        
        if (!value)
        {
            Time.timeScale = 1;
            linksFromObjects.UIControllerS.pauseI.gameObject.SetActive(true);
            linksFromObjects.UIControllerS.shootModeI.gameObject.SetActive(true);
            // The weapon-switch button is shown only when more than one weapon is available.
            if (linksFromObjects.shootScrS.countAvailableWeapons > 1)
            {
                linksFromObjects.UIControllerS.changeWeaponI.gameObject.SetActive(true);
            }
            else
            {
                linksFromObjects.UIControllerS.changeWeaponI.gameObject.SetActive(false);
            }
            linksFromObjects.UIControllerS.touchMoveI.gameObject.SetActive(true);
            linksFromObjects.UIControllerS.touchViewI.gameObject.SetActive(true);
            linksFromObjects.UIControllerS.waveI.gameObject.SetActive(true);
            linksFromObjects.UIControllerS.tutorialYesT.gameObject.SetActive(false);
            linksFromObjects.UIControllerS.tutorialNoT.gameObject.SetActive(false);
            linksFromObjects.UIControllerS.tutorialT.gameObject.SetActive(false);
            if (linksFromObjects.shootScrS.currentWeap.weapon == weaponType.Pistol)
            {
                linksFromObjects.UIControllerS.ammoPistolT.gameObject.SetActive(true);
            }
            linksFromObjects.isTutorial = false;
            // initZombi makes Enemy.InitEnemys run at most once, even if this method is called
            // again while the component still exists.
            if (!initZombi)
            {
                Enemy.InitEnemys();
                initZombi = true;
            }
            // The component removes itself only once the gun-ad event has been recorded. Otherwise
            // it stays alive.
            if(linksFromObjects.GunAdEvent)
            {
                Destroy(this);
            }
        }
        else
        {
            //если есть реклама с вознаграждением - показываем
            if (Advertising.AdCernel.IsLoadedRewardVideo())
            {
                Advertising.AdCernel.ShowRewardVideoWithCallback(null);
                linksFromObjects.isAd = true;
            }
            else if (Advertising.AdCernel.IsLoadedInterstitial())
            {
                Advertising.AdCernel.ShowInterstitialWithCallback(null);
                linksFromObjects.isAd = true;
            }
            else
            {
                UserAnalytics.PushMessageSent("Ads: Don't show on gun event");
            }
            // The gun and its clip are granted whether or not an ad could be shown. GunAdEvent is
            // then set.
            linksFromObjects.shootScrS.AddNewWeapon(weaponType.Gun);
            linksFromObjects.shootScrS.GetNewClip(weaponType.Gun);
            linksFromObjects.GunAdEvent = true;
           
        }
    }

    /// <summary>
    /// Fires on the first right-touchpad movement. The axis value is ignored, and the handler
    /// unsubscribes so it runs only once.
    /// </summary>
    private void TutorialFirstViewTouch(float i)
    {
        viewTouched = true;
        TouchPad.OnTouchPadX -= TutorialFirstViewTouch;
    }

    /// <summary>
    /// With three pickups in play, the second pickup spawns SupportObjects[2]. The third pickup
    /// unsubscribes and moves on to step 6.
    /// </summary>
    private void TutorialCollecting()
    {
        tutorialCollect++;
        if (tutorialCollect == 2)
        {
            Instantiate(linksFromObjects.SupportObjects[2], new Vector3(31.0f, 11.0f, 63.5f), Quaternion.identity);
        }
        if (tutorialCollect == 3)
        {
            supportObjectsScript.OnTutorialPickup -= TutorialCollecting;
            tutorialSteps();
        }
    }

    /// <summary>
    /// Fires on the first weapon change and moves on to the next step. It unsubscribes straight
    /// away, so only that first change counts.
    /// </summary>
    private void FirstChangeWeapon()
    {
        uiController.OnChangeWeapon -= FirstChangeWeapon;
        tutorialSteps();
    }

    /// <summary>
    /// Same one-shot pattern as FirstChangeWeapon, but for the mode-change button.
    /// </summary>
    private void FirstShoot()
    {
        uiController.OnChangeMode -= FirstShoot;
        tutorialSteps();
    }



    /// <summary>
    /// Tutorial clicks advance the tutorial only at step 2 (after the welcome text) and step 10
    /// (after the final text); at other steps they do nothing.
    /// </summary>
    private void eventTutorial()
    {
        if (steps == 2 || steps == 10)
        {
            tutorialSteps();
            linksFromObjects.UIControllerS.tutorialT.raycastTarget = false;
        }
    }

    /// <summary>
    /// Turns the character over one second toward spawn point 9, then moves on to the next step.
    /// </summary>
    private IEnumerator CameraPositionTutorial()
    {
        var currentRot = linksFromObjects.CharacterTrS.rotation;
        var tmpVec3 = linksFromObjects.CharacterTrS.position;
        // This sets tmpVec3.y to the spawn point's height, so the look direction has no vertical
        // part. For example, with the character at y 10.4 and the spawn at y 11, tmpVec3.y becomes
        // 11, and the difference below has y 0.
        tmpVec3.y += Enemy.enemySpawnPoints[9].position.y - linksFromObjects.CharacterTrS.position.y;
        tmpVec3 = Enemy.enemySpawnPoints[9].position - tmpVec3;
        Debug.DrawRay(linksFromObjects.CharacterTrS.position, tmpVec3, Color.red, 5);
        var targetRot = Quaternion.LookRotation(tmpVec3);
        float timer = 0;
        do
        {
            timer += Time.deltaTime;
            // The timer is capped at 1 so the final Lerp lands exactly on targetRot, and the loop
            // ends in the same frame. Because it uses scaled deltaTime, the turn stalls while
            // timeScale is 0.
            if (timer > 1) timer = 1;
            linksFromObjects.CharacterTrS.rotation = Quaternion.Lerp(currentRot, targetRot, timer);
            yield return null;
        } while (timer < 1);
        tutorialSteps();
    }

    /// <summary>
    /// Zombie deaths count only at step 5 (first zombie) and step 9 (second zombie). If steps is 5,
    /// the first call raises it to 6, so the second check fails and one death never advances two
    /// steps.
    /// </summary>
    private void ZombiDead()
    {
        if (steps == 5)
        {
            tutorialSteps();
        }
        if (steps == 9)
        {
            tutorialSteps();
        }
    }


    /// <summary>
    /// Runs the actions for the current step, shows that step's interface and text, then increments
    /// steps. Steps without a case only change the text: 2, 3, 4, 7, 8 and 9.
    /// </summary>
    private void tutorialSteps()
    {
        switch (steps)
        {
            case 1:
                // Every handler the later steps depend on is subscribed at step 1. Each removes
                // itself when done, except eventTutorial and ZombiDead, which are removed at step
                // 10.
                TouchPad.OnTouchPadX += TutorialFirstViewTouch;
                uiController.OnClickTutorial += eventTutorial;
                uiController.OnChangeMode += FirstShoot;
                uiController.OnChangeWeapon += FirstChangeWeapon;
                supportObjectsScript.OnTutorialPickup += TutorialCollecting;
                EnemyData.ZombieDead += ZombiDead;
                // Health is halved because supportObjectsScript consumes an aid kit only when
                // health is below maximum. Otherwise the kit at step 5 could not be picked up.
                linksFromObjects.HealthScrS.health = linksFromObjects.HealthScrS.maxHealth / 2;
                linksFromObjects.UIControllerS.RefreshHPBar(linksFromObjects.HealthScrS.health);
                Enemy.TutorialSpawnFirstZombie();
                pointMeat = Instantiate(linksFromObjects.SupportObjects[3], new Vector3(25.0f, 10.425f, 64.03f), Quaternion.Euler(0, Random.Range(0.0f, 359.0f), 0)) as GameObject;
                break;
            case 5:
                // The colliders are activated and two of the three pickups are spawned;
                // TutorialCollecting spawns the third.
                CollidersTutorial.SetActive(true);
                Instantiate(linksFromObjects.SupportObjects[0], new Vector3(14.25f, 11.0f, 66.55f), Quaternion.identity);
                Instantiate(linksFromObjects.SupportObjects[1], new Vector3(22.0f, 11.0f, 64.0f), Quaternion.identity);
                break;
            case 6:
                // The second zombie spawns and the camera turns toward it. The coroutine then
                // advances to step 7.
                Enemy.TutorialSpawnSecondZombie();
                StartCoroutine(CameraPositionTutorial());
                break;
            case 10:
                // This is the final step. The remaining handlers are removed, the marker object
                // from step 1 is destroyed, and the gun-ad offer is made through the replay path.
                uiController.OnClickTutorial -= eventTutorial;
                EnemyData.ZombieDead -= ZombiDead;
                Destroy(pointMeat);
                StartTutorial(false, true);
                break;
        }
        // Step 10 has no text and ends the tutorial, so the interface is updated only for steps 1
        // to 9.
        if (steps < 10)
        {
            linksFromObjects.UIControllerS.TutorialInterface(steps);
            linksFromObjects.UIControllerS.ChangeTutorialText(languageTutorial(steps));
        }
        steps++;
    }

    /// <summary>
    /// Returns the English or Russian text for a code. Codes -4 to -1 are the prompt strings, 0 is
    /// the title, and 1 to 9 are the step texts. An unknown code or language gives an empty string.
    /// </summary>
    private string languageTutorial(int step)
    {
        if (linksFromObjects.LanguageS == Language.English)
        {
            switch (step)
            {
                case -4:
                    return "Do you want to get a machine gun for ads?";
                case -3:
                    return "Do you want to start training?\n\n\n";
                case -2:
                    return "No";
                case -1:
                    return "Yes";
                case 0:
                    return "Tutorial";
                case 1:
                    return "Welcome to Last Day of Life: Zombie Survival!\nThis guide will teach you survival skills.\n\nClick anywhere to continue...\n\n\n";
                case 2:
                    return "Use the right touchpad for viewing and aiming.\nLook around.\n\n\n\n\n\n\n";
                case 3:
                    return "Switch to the aiming mode,\nclicking on the appropriate button in the lower right corner.\nKill the zombie! (Shooting automatically)\n\n\n\n";
                case 4:
                    return "Kill the zombie! (Shooting automatic)\n\n\n\n\n\n\n\n";
                case 5:
                    return "Good!\nNow collect a first aid kit, a machine gun and ammunition,\nusing the left touchpad for movement.\n\n\n\n\n\n\n\n";
                case 6:
                    return "Careful!\n\n\n\n\n\n\n\n";
                case 7:
                    return "Switch to the machine gun\nby pressing the appropriate button\nin the lower left corner.\n\n\n\n";
                case 8:
                    return "Kill the zombie from a gun!\n\n\n\n\n\n\n\n";
                case 9:
                    return "Great!\nFor killing zombies and for collecting stars bonus\nyou get points. Score as much as possible!\nGood luck!\n\nClick anywhere to start playing.\n\n\n";
                default:
                    return string.Empty;
            }
        }
        if (linksFromObjects.LanguageS == Language.Russian)
        {
            switch (step)
            {
                case -4:
                    return "Хочешь крутой автомат за рекламу?";
                case -3:
                    return "Хочешь пройти обучение?\n\n\n";
                case -2:
                    return "Нет";
                case -1:
                    return "Да";
                case 0:
                    return "Обучение";
                case 1:
                    return "Добро пожаловать в Last Day of Life: Zombie Survival!\nЭто руководство обучит тебя навыкам выживания.\n\nНажми в любом месте для продолжения...\n\n\n";
                case 2:
                    return "Используй правый тачпад для обзора и прицеливания.\nОсмотрись вокруг.\n\n\n\n\n\n\n";
                case 3:
                    return "Переключись в режим стрельбы,\nнажав на соответствующую кнопку в правом нижнем углу.\nУбей зомби! (Стрельба автоматическая)\n\n\n\n\n";
                case 4:
                    return "Убей зомби! (Стрельба автоматическая)\n\n\n\n\n\n\n\n";
                case 5:
                    return "Отлично!\nТеперь, используя левый тачпад для передвижения,\nсобери аптечку, автомат и патроны к нему.\n\n\n\n\n\n\n";
                case 6:
                    return "Осторожно!\n\n\n\n\n\n\n\n";
                case 7:
                    return "Переключись на автомат,\nнажав на соответствующую кнопку в нижнем левом углу.\n\n\n\n\n";
                case 8:
                    return "Убей зомби из автомата!\n\n\n\n\n\n\n\n";
                case 9:
                    return "Отлично!\nЗа убийство зомби и сбор бонусов в виде звезды\nты получаешь очки. Набери как можно больше!\nУдачи!\n\nНажми в любом месте чтобы начать играть.\n\n\n";
                default:
                    return string.Empty;
            }
        }
        return string.Empty;
    }
}
