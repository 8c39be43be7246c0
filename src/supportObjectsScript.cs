using UnityEngine;

/// <summary>
/// Spinning pickup. Each frame it compares the squared distance to the character with the squared
/// pickup radius. When close enough, it raises a static event for its type and destroys itself.
/// </summary>
public class supportObjectsScript : MonoBehaviour {
	[SerializeField]
    private Transform character;
	private float sqrDistanceToTake;
	public TypeSupportObjects type;
	private Vector3 rot;
	public float distanceToTake = 2f;//дистанция, с которой можно подобрать предмет

    public bool StaticObj = false;

    public delegate void GetBonusHandler();
    public static event randomGenSupp.RemoveOnSupportObjectsListHandler OnRemoveObject;
    public static event shootScript.GetNewClipHandler OnGetNewClip;
    public static event healthScript.GetAidHandler OnGetAid;
    public static event shootScript.GetWeaponHandler OnGetWeapon;
    public static event tutorial.TutorialPickupHandler OnTutorialPickup;
    public static event GetBonusHandler OnGetBonus;
    /// <summary>
    /// The events are static, so their subscribers outlive any single pickup. This drops every
    /// subscriber of every pickup event at once.
    /// </summary>
    public static void UnsubscribeEvents()
    {
        OnGetNewClip = null;
        OnGetAid = null;
        OnGetWeapon = null;
        OnTutorialPickup = null;
        OnRemoveObject = null;
        OnGetBonus = null;
    }

    /// <summary>
    /// sqrDistanceToTake holds the squared radius so Update can skip the square root:
    /// distanceToTake 2 gives 4.
    /// </summary>
    void Start () {
        //Запомним необходимые данные:
        //1. Ссылка на трансформ Основного Персонажа (Чтобы каждый кадр обновлять его положение)
        character = linksFromObjects.CharacterS.transform;
        //2. Расстояние, с которого можно подобрать предмет
		sqrDistanceToTake = distanceToTake*distanceToTake;
        //3. Вектор, в котором будет определено направления вращения объекта
		rot = Vector3.up;
	}
	
	// Update is called once per frame
	void Update () {
        // Rotatation of support object around "y"
        transform.Rotate(rot * Time.deltaTime * 15f);


        //Узнаем расстояние от Основного Персонажа до Вспомогательного Объекта
        Vector3 myPos = character.position,
                  pos = transform.position;
		//Если расстояние <= минмальное растояние, с которого можно подобрать
        if ((pos.x - myPos.x) * (pos.x - myPos.x) + (pos.y - myPos.y) * (pos.y - myPos.y) + (pos.z - myPos.z) * (pos.z - myPos.z) <= sqrDistanceToTake)
        {
            switch (type)
            {
                // An aid kit at full health stays in place and is checked again next frame. A kit
                // that is taken is removed here, so the shared block below skips it.
                case TypeSupportObjects.AidKit:
                    // если ХП не полное - подлечиться, если полное - ничего не делать
                    if (linksFromObjects.HealthScrS.health < linksFromObjects.HealthScrS.maxHealth)
                    {
                        OnGetAid();
                        if (!linksFromObjects.isTutorial)
                        {
                            if (!StaticObj) OnRemoveObject(type, pos);
                        }
                        else
                        {
                            OnTutorialPickup();
                        }
                        Destroy(this.gameObject);
                    }
                    break;
                case TypeSupportObjects.AmmoClip:
                    //обновляем боезапас
                    OnGetNewClip(weaponType.Gun);
                    break;
                case TypeSupportObjects.GunStatic:
                    OnGetWeapon(weaponType.Gun);
                    break;
                case TypeSupportObjects.Bonus:
                    Enemy.enemyScores += 100;
                    linksFromObjects.UIControllerS.ChangePointsText(Enemy.enemyScores);
                    linksFromObjects.CharAC.PlaySound(SoundsLibrary.GetBonus);
                    linksFromObjects.CharacterS.GetComponent<statistics>().AddBonus();
                    break;
                default:
                    break;
            }
            if (type != TypeSupportObjects.AidKit)
            {
                // Static objects and tutorial pickups are never reported to OnRemoveObject.
                if (!linksFromObjects.isTutorial && !StaticObj)
                {
                    OnRemoveObject(type, pos);
                }
                if (linksFromObjects.isTutorial)
                {
                    OnTutorialPickup();
                }
                Destroy(this.gameObject);
            }
        }
	}
}
