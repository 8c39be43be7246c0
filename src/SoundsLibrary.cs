/// <summary>
/// Six sound cues, covering empty ammo, pickups, player damage and game over.
/// </summary>
public enum SoundsLibrary
{
    NoAmmo,
    GetAidkit,
    DamagePlayer,
    GetAmmo,
    GameOver,
    GetBonus
}
