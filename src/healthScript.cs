using System.Collections;
using UnityEngine;

/// <summary>
/// Player health. Applies damage and healing, drives the low-health sound, hit animation and camera
/// shake, and raises the death event.
/// </summary>
public class healthScript : MonoBehaviour
{
	public delegate void DeathCharacterHandler();
	public delegate void GetDamageHandler(int dam);
	public delegate void GetAidHandler();

	public static event uiController.RefreshHPHandler SetCurrentHP;
	public static event uiController.SetMaxHPHandler SetMaxHP;
	public static event DeathCharacterHandler OnDeathCharacter;


	public int maxHealth = 100; // максимальный запас жизни
	public int health;
	public int levelLowHP = 30; // уровень низкого запаса жизни

	private bool lowHPPlayed; // проверка, что низкий запас жизни был
	private Animator anim;
	private float timeBlend = 0.25f; // время блендинга анимации получения дамага
	private float timeBlendC; // время блендинга анимации получения дамага (Computed)
	private float timerBlend = 0f; // таймер блендинга


	/// <summary>
	/// The events are static and outlive the scene. Clearing them drops handlers of destroyed
	/// objects before a reload.
	/// </summary>
	private void OnDestroy()
	{
		SetCurrentHP = null;
		SetMaxHP = null;
		OnDeathCharacter = null;
		supportObjectsScript.UnsubscribeEvents();
		Advertising.AdCernel.UnsubscribeEvents();
	}

	void Start ()
	{
		anim = GetComponent<Animator>();
		timeBlendC = 1f / timeBlend;
		health = maxHealth;
		// Both events are raised without a null check, so the UI must have subscribed before this
		// Start runs.
		SetMaxHP(maxHealth);
		SetCurrentHP(health);
		supportObjectsScript.OnGetAid += GetAid;
	}

	// метод получения урона игроком
	public void GetDamage(int damage)
	{
		// если игрок мертв не даем далее сущестовать методу
		if (health <= 0)
		{
			return;
		}

		health -= damage;
		// если режим стрельбы
		if (linksFromObjects.shootScrS.isShoot)
		{
			linksFromObjects.shootScrS.charState.weapState = weaponState.Ready;
		}
		// если режим верхней волны готовности стрелять
		else
		{
			linksFromObjects.shootScrS.charState.weapState = weaponState.Preparing;
		}
		// если убит игрок
		if (health <= 0)
		{	
			health = 0; // на случай если скрипт определит отрицательное здоровье для текстового показателя
			// принудительно останавливаем корутину звука плохого здоровья
			linksFromObjects.CharAC.LowHPSound(0f);
			// воспроизводим звук получения дамага
			linksFromObjects.CharAC.PlaySound(SoundsLibrary.DamagePlayer);
			// выключаем метод анимации персонажа
			anim.enabled = false;
			// уничтожаем компонент управления игроком
			Destroy(gameObject.GetComponent<CharacterController>());

			// вызываем все методы, что персонаж умер, это включает камеру
			OnDeathCharacter();
		}

		if (!linksFromObjects.CamContrS.camShake)
		{
			StartCoroutine(linksFromObjects.CamContrS.CameraShaking());
		}

		// воспроизводим звук получения дамага, если это не последний дамаг
		if (health > 0)
		{
			// The death branch has already played this sound.
			linksFromObjects.CharAC.PlaySound(SoundsLibrary.DamagePlayer);
		}

		// если уровень жизни низок, воспроизводим звук низкого уровня жизни
		if (health <= levelLowHP && health != 0)
		{
			lowHPPlayed = true;
			linksFromObjects.CharAC.LowHPSound((float)(levelLowHP - health) / levelLowHP);
		}

		// A hit also interrupts reloading.
		if (linksFromObjects.shootScrS.charState.weapState == weaponState.Reload)
		{
			if (linksFromObjects.shootScrS.isShoot)
			{
				linksFromObjects.shootScrS.charState.weapState = weaponState.Ready;
			}
			else
			{
				linksFromObjects.shootScrS.charState.weapState = weaponState.Preparing;
			}
		}

		SetCurrentHP(health); // обновляем текстовый индикатор здоровья
		linksFromObjects.UIControllerS.BloodSplashRandom(); // вызов анимации для эффекта брызги крови

		// если это был первый дамаг за анимацию, то сщелкиваем тригер, и включаем 100% блендинг
		if ((linksFromObjects.shootScrS.charState.charDamage == false) & (health > 0))
		{
			anim.SetTrigger(AnimHashes.Parameters.Damage);

			if (linksFromObjects.shootScrS.isShoot)
			{
				StartCoroutine(AnimWidthTo0()); // запускаем блендинг анимации
			}

			linksFromObjects.shootScrS.charState.charDamage = true; // указываем что дамаг уже идет
		}
	}

	private void EndDamageAnimation()
	{
		if (linksFromObjects.shootScrS.isShoot)
		{
			StartCoroutine(AnimWidthTo1());
		}
		else
		{
			StartCoroutine(pauseToEndAnimation());
		}
	}

	IEnumerator pauseToEndAnimation()
	{
		yield return new WaitForSeconds(timeBlend); // прихоить выдерживать время от старта анимации дамага
		linksFromObjects.shootScrS.charState.charDamage = false; // идикация конца дамага

		// Fades the layer out only if aiming stopped during the pause.
		if ((linksFromObjects.shootScrS.isShoot == false) && (anim.GetLayerWeight(2) == 1f))
		{
			StartCoroutine(AnimWidthTo0());
		}
	}

	private void EndDamageAnimationNoWeapon()
	{
		linksFromObjects.shootScrS.charState.charDamage = false; // идикация конца дамага
	}

	// метод блендинга веса слоя анимации до 0
	IEnumerator AnimWidthTo0()
	{
		// timerBlend is shared with AnimWidthTo1 and OnAnimatorIK. The weight is timerBlend * 4,
		// so 0.125 gives 0.5.
		timerBlend = timeBlend;
		do
		{
			yield return null; // ждем следующего кадра
			timerBlend -= Time.deltaTime;

			if (timerBlend < 0f)
			{
				timerBlend = 0f;
			}
			anim.SetLayerWeight(2, timerBlend * timeBlendC); // задаем вес блендинга анимации
		}
		while (timerBlend > 0);
	}

	// метод блендинга веса слоя анимации до 1
	IEnumerator AnimWidthTo1()
	{
		timerBlend = 0f;
		do
		{
			yield return null; // ждем следующего кадра

			timerBlend += Time.deltaTime;

			if (timerBlend > timeBlend)
			{
				timerBlend = timeBlend;
			}
			anim.SetLayerWeight(2, timerBlend * timeBlendC); // задаем вес блендинга анимации
		}
		while (timerBlend < timeBlend);
		linksFromObjects.shootScrS.charState.charDamage = false;
	}

	private void OnAnimatorIK()
	{
		if (linksFromObjects.shootScrS.isShoot && linksFromObjects.shootScrS.charState.charDamage)
		{
			// The head look-at weight follows the same blend as layer 2.
			anim.SetLookAtWeight(timerBlend * timeBlendC, 1, 0.5f, 0f, 1f);
		}
	}

	// метод, срабатывающий по событию получения аптечки
	private void GetAid()
	{
		// Always heals to full. The low-health loop stops only if maxHealth is above levelLowHP.
		health = maxHealth;
		SetCurrentHP(health);
		// если играет звук низкого запаса жизни, то выключаем его
		if ((health > levelLowHP) && (lowHPPlayed))
		{
			linksFromObjects.CharAC.LowHPSound(0f);
			lowHPPlayed = false;
		}
		linksFromObjects.CharAC.PlaySound(SoundsLibrary.GetAidkit);
	}
} 
