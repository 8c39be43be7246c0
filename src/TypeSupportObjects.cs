/// <summary>
/// Five kinds of support object, from aid kits and ammo clips to bonuses.
/// </summary>
public enum TypeSupportObjects
{
    AidKit,
    AmmoClip,
    GunStatic,
    Meat,
    Bonus
}
