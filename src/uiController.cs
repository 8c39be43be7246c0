/*
 * Drives the in-game HUD. Start subscribes to health, ammo and shoot-mode events and shows them as
 * fill bars, sprites and text, and the public button handlers pass presses on to gameplay through
 * the static events. TutorialInterface switches on and flashes one control per tutorial step, and
 * it remembers the last regular step so that unpausing can rebuild the same layout with forPause
 * set. On death the HUD is hidden, a score text fades in with the overlay, and an ad is shown if
 * one is loaded. AfterAds then asks for a restart tap or shows the vote panel, depending on
 * resetInfo.isReset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using Advertising;

public class uiController : MonoBehaviour
{
    public Sprite shootButton;
    public Sprite walkButton;
    public Image hpBarI, ammoBarI, aimI, shootModeI, waveI;
    public Image bloodL, bloodR;
    public Image changeWeaponI, touchMoveI, touchViewI, pauseI;
    public Text ammoBarT, waveT, pointsT, tutorialT, tutorialYesT, tutorialNoT, pauseT, ammoPistolT;

    public voteScript voteS;

    public delegate void SetMaxHPHandler(int hp);

    /// <summary>
    /// The button handlers below raise these without a null check, so each needs a subscriber
    /// before its button can be pressed.
    /// </summary>
    public static event shootScript.ChangeShootMode OnChangeMode;
    public static event shootScript.ChangeWeaponHandler OnChangeWeapon;
    public static event shootScript.ReloadPlayerHandler OnReloadPlayer;
    public static event tutorial.TutorialClickHandler OnClickTutorial;
    public static event tutorial.TutorialAnswerHandler OnClickYesOrNo;

    /// <summary>
    /// The static events outlive this instance, so clearing them drops the handlers of the
    /// destroyed scene before TutorialTextClick reloads it.
    /// </summary>
    void OnDestroy()
    {
        OnChangeMode = null;
        OnChangeWeapon = null;
        OnReloadPlayer = null;
        OnClickTutorial = null;
        OnClickYesOrNo = null;
    }

    /// <summary>
    /// Set through healthScript.SetMaxHP and used as the divisor in RefreshHPBar, so it must arrive
    /// before the first HP refresh.
    /// </summary>
    private float maxHP;
    /// <summary>
    /// Alpha lost per second by a blood splash, so a splash fades from 1 to 0 in about 0.5 s.
    /// </summary>
    private float speedBlood = 2.0f;

    public delegate void RefreshAmmoHandler(int current, int max, int total, weaponType weapon);
    public delegate void RefreshHPHandler(int hp);

    /// <summary>
    /// Flick moves alpha between these: 0 and 0.25 for normal buttons, or 1 and 0.25 for inverse
    /// ones. After flashing stops, buttons are put back to defaultAlpha or to opaque white.
    /// </summary>
    private float defaultAlpha;
    private float hiAlpha;
    private float defaultHiAlpha;

    /// <summary>
    /// corTut holds the running Flick so the next tutorial step can stop it. blurCor is non-null
    /// while a pause transition runs.
    /// </summary>
    private Coroutine corTut, blurCor;
    /// <summary>
    /// Holds the last step applied without forPause, so BlurAndTime can apply it again after
    /// unpausing.
    /// </summary>
    private int stepsT;

    /// <summary>
    /// Written by voteScript.Vote and reported by VoteConfurm. Each stays 0 until its row is
    /// chosen.
    /// </summary>
    public int Vote1, Vote2;
	
	/// <summary>
	/// Saved before timeScale goes to 0, because Time.deltaTime is then 0. BlurAndTime uses it as a
	/// fixed step in both directions.
	/// </summary>
	private float lastDeltaTime;

    void Start()
    {

        //Initialization...
        defaultAlpha = 0.0f;
        defaultHiAlpha = 1.0f;
        hiAlpha = 0.25f;

        // Color is a struct, so the copy is changed and then assigned back. Both splash images get
        // bloodL's color with alpha 0.
        var col = bloodL.color;
        col.a = 0.0f;
        bloodL.color = col;
        bloodR.color = col;

        if (linksFromObjects.LanguageS == Language.Russian)
            pauseT.text = "Пауза";
        else
            pauseT.text = "Pause";

        // Every weapon in linksFromObjects.listWeaponInfoS is hooked to the one ammo handler, so
        // the bar shows whichever weapon last raised OnRefreshAmmo.
        healthScript.SetMaxHP += (SetMaxHP);
        healthScript.SetCurrentHP += (RefreshHPBar);
        foreach (var wi in linksFromObjects.listWeaponInfoS)
            wi.OnRefreshAmmo += (RefreshAmmoBar);
        shootScript.OnEndChangeShootMode += (ChangeMode);
        healthScript.OnDeathCharacter += (Death);
    }

    IEnumerator Flick(Image img, bool inverse = false) //Flick for one button
    {
        // fl swings between 0 and 1 at 2 units per second, so each half-swing takes 0.5 s. At 60
        // fps it grows by about 0.033 a frame and reaches 1 after about 30 frames.
        float fl = 0;

        float sign = 1;

        Color flickColor = img.color;

        // The child label is given the whole color, RGB included, so it keeps in step with the
        // button.
        Text txt = img.GetComponentInChildren<Text>();

        while (true)
        {
            fl += Time.deltaTime * sign * 2;

            // Clamping and then flipping the sign turns the ramp into a ping-pong. The loop never
            // ends on its own and only StopCoroutine ends it.
            if (fl > 1) { sign = -1; fl = 1; }
            if (fl < 0) { sign = 1; fl = 0; }

            if (!inverse)
                flickColor.a = Mathf.Lerp(defaultAlpha, hiAlpha, fl);
            else
                flickColor.a = Mathf.Lerp(defaultHiAlpha, hiAlpha, fl);

            img.color = flickColor;

            if (txt != null)
                txt.color = flickColor;

            yield return null;
        }
    }

    void Death() //function, which will call when player will die
    {
        // Every gameplay control is hidden and only tutorialT stays on as the game-over panel. Its
        // raycastTarget stays off so a tap cannot restart until TextDisp ends the fade.
        touchMoveI.gameObject.SetActive(false);
        touchViewI.gameObject.SetActive(false);
        shootModeI.gameObject.SetActive(false);
        changeWeaponI.gameObject.SetActive(false);
        ammoPistolT.gameObject.SetActive(false);
        pauseI.gameObject.SetActive(false);
        waveI.gameObject.SetActive(false);
        aimI.gameObject.SetActive(false);
        waveT.gameObject.SetActive(false);
        pointsT.gameObject.SetActive(false);
        ammoBarI.gameObject.SetActive(false);
        hpBarI.gameObject.SetActive(false);
        bloodL.gameObject.SetActive(false);
        bloodR.gameObject.SetActive(false);
        ammoBarT.gameObject.SetActive(false);
        tutorialT.gameObject.SetActive(true);
        tutorialT.raycastTarget = false;

        tutorialT.gameObject.SetActive(true);
        // Alpha starts at 0 so that TextDisp can fade the text in.
        var col1 = tutorialT.color;
        col1.a = 0.0f;
        tutorialT.color = col1;

        // Scores are saved before the text below reads Enemy.enemyMaxScores.
        Enemy.SaveScores();

        // resetInfo.isReset is set by TutorialTextClick when it reloads the scene. Here the two
        // branches differ only in the number of trailing line breaks.
        if (resetInfo.isReset)
        {
            if (linksFromObjects.LanguageS == Language.Russian)
                tutorialT.text = "Потрачено...\nНабрано очков: " + Enemy.enemyScores.ToString() + "\nЛучший результат: " + Enemy.enemyMaxScores.ToString() + "\n\n\n\n";
            else
                tutorialT.text = "Game over...\nPoints: " + Enemy.enemyScores.ToString() + "\nBest score: " + Enemy.enemyMaxScores.ToString() + "\n\n\n\n";
        }
        else
        {
            if (linksFromObjects.LanguageS == Language.Russian)
                tutorialT.text = "Потрачено...\nНабрано очков: " + Enemy.enemyScores.ToString() + "\nЛучший результат: " + Enemy.enemyMaxScores.ToString() + "\n\n\n\n\n\n\n\n";
            else
                tutorialT.text = "Game over...\nPoints: " + Enemy.enemyScores.ToString() + "\nBest score: " + Enemy.enemyMaxScores.ToString() + "\n\n\n\n\n\n\n\n";
        }

        StartCoroutine(TextDisp());
    }

    /// <summary>
    /// Fades the text alpha and the overlay intensity together from 0 to 1 over 2 s, since both are
    /// timer divided by 2. After 1 s both are 0.5. It uses scaled time, so it stands still while
    /// timeScale is 0.
    /// </summary>
    IEnumerator TextDisp()
    {
        float timer = 0.0f;
        float time = 2.0f;

        linksFromObjects.OverlayS.enabled = true;

        var tmpC = tutorialT.color;

        do
        {
            timer += Time.deltaTime;
            if (timer > time)
            {
                timer = time;
            }

            // The divisor matches time, so the value ends at exactly 1 once the timer is clamped.
            tmpC.a = timer / 2.0f;
            tutorialT.color = tmpC;
            linksFromObjects.OverlayS.intensity = timer / 2.0f;

            yield return null;
        } while (timer < time);

        tutorialT.raycastTarget = true;

        // Shows a rewarded video if one is loaded, otherwise an interstitial. With neither, it
        // goes straight to AfterAds. The ad calls pass a null callback, so in the ad case this
        // code does not call AfterAds.
        if (AdCernel.IsLoadedRewardVideo())
        {
            AdCernel.ShowRewardVideoWithCallback(null);
            linksFromObjects.isAd = true;
        }
        else if (AdCernel.IsLoadedInterstitial())
        {
            AdCernel.ShowInterstitialWithCallback(null);
            linksFromObjects.isAd = true;
        }
        else
        {
            UserAnalytics.PushMessageSent("Ads: Don't show on death");
            linksFromObjects.UIControllerS.AfterAds();
        }
    }

    /// <summary>
    /// Clears isAd. With isReset set, it shows the restart prompt and keeps the tap enabled by
    /// TextDisp. Otherwise it turns taps off and opens the vote panel, so a restart has to wait for
    /// VoteConfurm.
    /// </summary>
    public void AfterAds()
    {
        linksFromObjects.isAd = false;
        if (resetInfo.isReset)
        {
            if (linksFromObjects.LanguageS == Language.Russian)
                tutorialT.text = "Потрачено...\nНабрано очков: " + Enemy.enemyScores.ToString() + "\nЛучший результат: " + Enemy.enemyMaxScores.ToString() + "\n\nНажми в любом месте чтобы начать заново...\n\n";
            else
                tutorialT.text = "Game over...\nPoints: " + Enemy.enemyScores.ToString() + "\nBest score: " + Enemy.enemyMaxScores.ToString() + "\n\nTo try again click anywhere...\n\n";
        }
        else
        {
            tutorialT.raycastTarget = false;

            if (linksFromObjects.LanguageS == Language.Russian)
                tutorialT.text = "Потрачено...\nНабрано очков: " + Enemy.enemyScores.ToString() + "\nЛучший результат: " + Enemy.enemyMaxScores.ToString() + "\n\nПомоги одержать верх над зомби! Оставь отзыв:\n\n\n\n\n\n";
            else
                tutorialT.text = "Game over...\nPoints: " + Enemy.enemyScores.ToString() + "\nBest score: " + Enemy.enemyMaxScores.ToString() + "\n\nHelp us to win zombies! Leave a comment:\n\n\n\n\n\n";
            voteS.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the vote panel, turns restart taps back on and sends both ratings to analytics. A row
    /// that was never chosen is sent as 0.
    /// </summary>
    public void VoteConfurm()
    {
        voteS.gameObject.SetActive(false);
        tutorialT.raycastTarget = true;
        if (linksFromObjects.LanguageS == Language.Russian)
            tutorialT.text = "Потрачено...\nНабрано очков: " + Enemy.enemyScores.ToString() + "\nЛучший результат: " + Enemy.enemyMaxScores.ToString() + "\n\nСпасибо за твоё мнение!\n\nНажми в любом месте чтобы начать заново...\n\n\n\n";
        else
            tutorialT.text = "Game over...\nPoints: " + Enemy.enemyScores.ToString() + "\nBest score: " + Enemy.enemyMaxScores.ToString() + "\n\nThanks for your opinion!\n\nTo try again click anywhere...\n\n\n\n";

        UserAnalytics.PushMessageSent("Vote: Control difficulty: " + Vote1);
        UserAnalytics.PushMessageSent("Vote: Game difficulty: " + Vote2);
    }

    /// <summary>
    /// A normal call records the step and starts or stops flashing. With forPause it only switches
    /// back on the controls that step should show, and leaves corTut and shoot state alone. Steps
    /// 3, 4, 6 and 8 stop the Flick started by the step before, so steps must come in order.
    /// </summary>
    public void TutorialInterface(int steps, bool forPause = false)            //Function with buttons GUI in different steps
    {
        if (!forPause)
            stepsT = steps;

        switch (steps)
        {
            case 2:
                touchViewI.gameObject.SetActive(true);
                if (!forPause)
                    corTut = StartCoroutine(Flick(touchViewI));
                break;
            case 3:
                if (!forPause)
                {
                    // Flashing may stop part-way, so the image and its label are set back to
                    // defaultAlpha.
                    StopCoroutine(corTut);
                    var tmpC = touchViewI.color;
                    tmpC.a = defaultAlpha;
                    touchViewI.color = tmpC;
                    Text tmpT = touchViewI.GetComponentInChildren<Text>();
                    tmpC = tmpT.color;
                    tmpC.a = defaultAlpha;
                    tmpT.color = tmpC;
                }
                else
                    touchViewI.gameObject.SetActive(true);
                shootModeI.gameObject.SetActive(true);
                if (!forPause)
                    corTut = StartCoroutine(Flick(shootModeI, true));
                break;
            case 4:
                if (!forPause)
                {
                    StopCoroutine(corTut);
                    // Inverse-flashed buttons rest fully opaque, so they are put back to white.
                    shootModeI.color = Color.white;
                }
                else
                {
                    touchViewI.gameObject.SetActive(true);
                    shootModeI.gameObject.SetActive(true);
                }
                break;
            case 5:
                touchMoveI.gameObject.SetActive(true);
                if (forPause)
                    touchViewI.gameObject.SetActive(true);
                else
                {
                    shootModeI.gameObject.SetActive(false);
                    // Leaves the tutorial out of shoot mode by switching modes through
                    // OnChangeMode.
                    if (linksFromObjects.shootScrS.isShoot)
                        ShootModeButton();
                    corTut = StartCoroutine(Flick(touchMoveI));
                }
                break;
            case 6:
                if (!forPause)
                {
                    touchMoveI.gameObject.SetActive(false);
                    touchViewI.gameObject.SetActive(false);
                    StopCoroutine(corTut);
                    var tmpC = touchMoveI.color;
                    tmpC.a = defaultAlpha;
                    touchMoveI.color = tmpC;
                    Text tmpT = touchMoveI.GetComponentInChildren<Text>();
                    tmpC = tmpT.color;
                    tmpC.a = defaultAlpha;
                    tmpT.color = tmpC;
                }
                break;
            case 7:
                changeWeaponI.gameObject.SetActive(true);
                if (!forPause)
                    corTut = StartCoroutine(Flick(changeWeaponI, true));
                break;
            case 8:
                if (!forPause)
                {
                    changeWeaponI.gameObject.SetActive(false);
                    StopCoroutine(corTut);
                    changeWeaponI.color = Color.white;
                }
                touchMoveI.gameObject.SetActive(true);
                touchViewI.gameObject.SetActive(true);
                shootModeI.gameObject.SetActive(true);
                break;
            case 9:
                if (!forPause)
                {
                    touchMoveI.gameObject.SetActive(false);
                    touchViewI.gameObject.SetActive(false);
                    shootModeI.gameObject.SetActive(false);
                    tutorialT.raycastTarget = true;
                    // Leaves shoot mode if it is on and raises OnChangeWeapon. Then the weapon at
                    // index 1 loses its reserve, gets a full magazine and is marked NotAvailable,
                    // leaving one available weapon. weaponList must have at least two entries.
                    if (linksFromObjects.shootScrS.isShoot)
                        OnChangeMode();
                    OnChangeWeapon();
                    linksFromObjects.shootScrS.weaponList[1].ammoTotal = 0;
                    linksFromObjects.shootScrS.weaponList[1].ammoCurrent = linksFromObjects.shootScrS.weaponList[1].ammoMax;
                    linksFromObjects.shootScrS.weaponList[1].status = weaponStatus.NotAvailable;
                    linksFromObjects.shootScrS.countAvailableWeapons = 1;
                }
                break;
            case 10:
                // Same layout that BlurAndTime restores outside the tutorial. Change-weapon
                // appears only when more than one weapon is available.
                shootModeI.gameObject.SetActive(true);
                if (linksFromObjects.shootScrS.countAvailableWeapons > 1)
                    changeWeaponI.gameObject.SetActive(true);
                touchMoveI.gameObject.SetActive(true);
                touchViewI.gameObject.SetActive(true);
                break;
        }
    }

    public void TutorialYes()
    {
        // Only the first argument differs between Yes and No.
        OnClickYesOrNo(true, false, true);
    }

    public void TutorialNo()
    {
        OnClickYesOrNo(false, false, true);
    }

    public void ShootModeButton() //ChangeShootMode
    {
        OnChangeMode();
    }

    public void ChangeWeaponButton()
    {
        OnChangeWeapon();
    }

    public void RefreshHPBar(int hp)
    {
        // The division is done in float, so 30 HP of 120 gives 0.25.
        hpBarI.fillAmount = (float)hp / maxHP;
    }

    void SetMaxHP(int hp)
    {
        maxHP = hp;
    }

    public void BloodSplashRandom() //random side blood splash effect 
    {
        // Each side gets an equal chance, and each call starts its own fade coroutine.
        if (Random.value < 0.5f)
            StartCoroutine(BloodDisplay(bloodL));
        else
            StartCoroutine(BloodDisplay(bloodR));
    }

    IEnumerator BloodDisplay(Image obj) //blood splash effect 
    {
        // Alpha starts at 1 and falls by speedBlood per second. The loop ends on the first frame
        // it drops to 0 or below.
        Color tmpCol = obj.color;
        tmpCol.a = 1.0f;
        obj.color = tmpCol;
        do
        {
            yield return null;
            tmpCol.a -= Time.deltaTime * speedBlood;
            obj.color = tmpCol;
        } while (tmpCol.a > 0);
    }

    void RefreshAmmoBar(int current, int max, int total, weaponType weapon)
    {
        // max must be non-zero; 12 of 30 gives 0.4. The pistol shows ammoPistolT instead of total.
        ammoBarI.fillAmount = (float)current / max;

        // Other weapons show their reserve total. The pistol clears that text and shows
        // ammoPistolT instead.
        if (weapon != weaponType.Pistol)
        {
            ammoPistolT.gameObject.SetActive(false);
            ammoBarT.text = total.ToString();
        }
        else
        {
            ammoBarT.text = string.Empty;
            ammoPistolT.gameObject.SetActive(true);
        }
    }

    public void ReloadWeaponButton()
    {
        OnReloadPlayer();
    }

    void ChangeMode(bool mode)
    {
        // When mode is true the aim is shown and the button gets walkButton. Otherwise it gets
        // shootButton.
        aimI.enabled = mode;
        if (mode)
            shootModeI.sprite = walkButton;
        else
            shootModeI.sprite = shootButton;
    }

    public void ChangeWaveText(string str)
    {
        waveT.text = str;
    }

    public void ChangePointsText(int points)
    {
        if (linksFromObjects.LanguageS == Language.Russian)
            pointsT.text = "очки: " + points.ToString();
        else
            pointsT.text = "scores: " + points.ToString();
    }

    public void ChangeWaveBar(float value)
    {
        waveI.fillAmount = value;
    }

    /// <summary>
    /// Pausing saves deltaTime, stops time, hides controls and turns blur and overlay on. Either
    /// way, timerBlur climbs to 0.2 in steps of lastDeltaTime: blur goes 0 to 2 and overlay 0 to
    /// 0.5 when pausing, and the reverse when unpausing. With a step of 0.02 that takes 10 frames.
    /// </summary>
    private IEnumerator BlurAndTime(bool pause)
    {
        float timerBlur = 0.0f;
        float timeBlur = 0.2f;
        
		if (pause)
		{
			lastDeltaTime = Time.deltaTime;
			Time.timeScale = 0;
			pauseT.gameObject.SetActive(true);
			linksFromObjects.BlurS.enabled = true;
			linksFromObjects.OverlayS.enabled = true;
			shootModeI.gameObject.SetActive(false);
			changeWeaponI.gameObject.SetActive(false);
			touchMoveI.gameObject.SetActive(false);
			touchViewI.gameObject.SetActive(false);
			if (linksFromObjects.shootScrS.isShoot)
				aimI.gameObject.SetActive(false);
			if (linksFromObjects.isTutorial)
				tutorialT.gameObject.SetActive(false);
		}

        do
        {
            // lastDeltaTime must be above 0, or timerBlur never reaches timeBlur and the loop
            // never ends.
            timerBlur += lastDeltaTime;
            if (timerBlur > timeBlur)
                timerBlur = timeBlur;
            if (pause)
            {
                linksFromObjects.BlurS.blurSize = timerBlur * 10.0f;
                linksFromObjects.OverlayS.intensity = timerBlur * 2.5f;
            }
            else
            {
                linksFromObjects.BlurS.blurSize = 2.0f - timerBlur * 10.0f;
                linksFromObjects.OverlayS.intensity = 0.5f - timerBlur * 2.5f;
            }
            yield return null;
        } while (timerBlur < timeBlur);

        // Time and controls come back only after the fade-out. In the tutorial, the saved step is
        // applied again with forPause.
        if (!pause)
        {
            Time.timeScale = 1;
            pauseT.gameObject.SetActive(false);
            linksFromObjects.BlurS.enabled = false;
            linksFromObjects.OverlayS.enabled = false;
            if (linksFromObjects.shootScrS.isShoot)
                aimI.gameObject.SetActive(true);
            if (!linksFromObjects.isTutorial)
            {
                shootModeI.gameObject.SetActive(true);
                if (linksFromObjects.shootScrS.countAvailableWeapons > 1)
                    changeWeaponI.gameObject.SetActive(true);
                touchMoveI.gameObject.SetActive(true);
                touchViewI.gameObject.SetActive(true);
            }
            else
            {
                tutorialT.gameObject.SetActive(true);
                TutorialInterface(stepsT, true);
            }
        }
        // Clearing this lets PauseButton accept the next press.
        blurCor = null;
    }

    public void PauseButton()
    {
        // Presses during a transition are ignored. isPause is flipped first, so the coroutine gets
        // the new state.
        if (blurCor == null)
        {
            linksFromObjects.isPause = !linksFromObjects.isPause;
            blurCor = StartCoroutine(BlurAndTime(linksFromObjects.isPause));
        }
    }

    public void ChangeTutorialText(string txt)
    {
        tutorialT.text = txt;
    }

    public void TutorialTextClick()
    {
        // While alive, a tap moves the tutorial on. After death it reloads the scene and sets
        // isReset, which picks the restart texts in Death and AfterAds.
        if (linksFromObjects.HealthScrS.health > 0)
            OnClickTutorial();
        else
        {
            SceneManager.LoadScene("ZombieATD");
            resetInfo.isReset = true;
        }
    }

    public void InitTouchLanguage()
    {
        // Any language other than English or Russian leaves the labels unchanged.
        if (linksFromObjects.LanguageS == Language.English)
        {
            touchMoveI.GetComponentInChildren<Text>().text = "Move";
            touchViewI.GetComponentInChildren<Text>().text = "View";
        }

        if (linksFromObjects.LanguageS == Language.Russian)
        {
            touchMoveI.GetComponentInChildren<Text>().text = "Движение";
            touchViewI.GetComponentInChildren<Text>().text = "Обзор";
        }
    }
}
