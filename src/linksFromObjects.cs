/*
 * Global registry filled in Awake by the player's component. Other scripts read these statics in
 * their Start instead of searching the scene. Awake picks Russian or English from the system
 * language, collects the player's transform and components, the main camera and its effects, and
 * loads prefabs from Resources. It also creates a SpawnPool parent holding one inactive
 * trace-bullet copy. Every instance writes the same statics, so the last Awake wins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class linksFromObjects : MonoBehaviour {


	public static Transform CharacterTrS;
	public static int WeaponCount;
	public static healthScript HealthScrS;
	public static Transform MainCameraTr;
	public static Camera MainCamera;
	public static List<weaponInfo> listWeaponInfoS;
	public static shootScript shootScrS;
	public static cameraController CamContrS;
	public static lookMove lookMoveS;
	public static characterAudioController CharAC;
	public static uiController UIControllerS;
	public uiController uiController;
	public static BlurOptimized BlurS;
	public static ScreenOverlay OverlayS;
	public static randomGenSupp randomGenSupp;

	private GameObject spawnPool;

	// объект игрока
	public static GameObject CharacterS = null;
	// префабы снаряжения
	public static GameObject[] SupportObjects; // аптечка, боеприпас, автомат, кусок мяса, бонус
	// объект traceBullet (визуальный след)
	public static GameObject TraceBullet;
	// префабы FireFlash
	public static GameObject[] FireFlash; // FireFlash пистолета и отдельный FireFlash для автомата
	// префаб объекта Cartridge (вылетаюющая гильза)
	public static GameObject pistCartridgeS;
	public static Language LanguageS;
	public static bool isTutorial;
	public static bool isPause;
	public static bool isAd; // на случай если проиграло рекламу пока игра была пауз
	public static bool GunAdEvent; // подписка на рекламу выдачи автомата

	void Awake ()
	{
		// The instance field is copied to a static because the inspector can only assign instance
		// fields.
		UIControllerS = uiController;

		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			LanguageS = Language.Russian;
		}
		else
		{
			LanguageS = Language.English;
		}

		uiController.InitTouchLanguage();

		// создаем общий родитель префабов на сцене
		Vector3 defVec = new Vector3(0f, 0f, 0f);
		spawnPool = new GameObject ("SpawnPool");
		Transform spawnPoolTr = spawnPool.transform;
		// заполняем полезные ссылки
		CharacterS = gameObject;
		CharacterTrS = transform;
		MainCamera = Camera.main;
		MainCameraTr = MainCamera.transform;
		shootScrS = GetComponent<shootScript>();
		HealthScrS = GetComponent<healthScript>();
		listWeaponInfoS = shootScrS.weaponList;
		WeaponCount = listWeaponInfoS.Count;
		CamContrS = MainCameraTr.GetComponent<cameraController>();
		lookMoveS = GetComponent<lookMove>();
		CharAC = GetComponent<characterAudioController>();
		BlurS = MainCamera.GetComponent<BlurOptimized>();
		OverlayS = MainCamera.GetComponent<ScreenOverlay>();
		// загружаем объекты для себя по ссылкам выше
		// трассер
		TraceBullet = Instantiate(Resources.Load ("TraceBulletStatic"), defVec, Quaternion.identity) as GameObject;
		TraceBullet.transform.SetParent (spawnPoolTr);
		TraceBullet.name = "TraceBulletStatic";
		TraceBullet.SetActive(false);
		// вспышки
		FireFlash = new GameObject[WeaponCount];
		// These are loaded prefab assets, not scene copies. Renaming them renames the loaded
		// asset, and instances made from it later take their names from it.
		FireFlash[0] = Resources.Load ("PistolFire") as GameObject;
		FireFlash[0].name = "FireFlashPistol";
		FireFlash[1] = Resources.Load ("GunFire") as GameObject;
		FireFlash[1].name = "FireFlashGun";
		// снаряжения
		SupportObjects = new GameObject[5];
		SupportObjects[0] = Resources.Load ("AidKit") as GameObject;
		SupportObjects[1] = Resources.Load ("AmmoClipGun") as GameObject;
		SupportObjects[2] = Resources.Load ("GunStatic") as GameObject;
		SupportObjects[3] = Resources.Load ("PointMeat") as GameObject;
		SupportObjects[4] = Resources.Load ("Bonus") as GameObject;
		// кортридж
		pistCartridgeS = Resources.Load ("PistolCartridge") as GameObject;
		pistCartridgeS.name = "Cartridge";
		// генератор-селектор снаряжения
		randomGenSupp = GetComponent<randomGenSupp>();
	}

	public static bool RandomBool()
	{ // 50/50
		// A float Range includes both ends; values above 0.5 give roughly even odds.
		return Random.Range (0f, 1f) > 0.5f;
	}
}
