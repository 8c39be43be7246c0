/// <summary>
/// Two weapon categories; member order makes Pistol zero and Gun one.
/// </summary>
public enum weaponType{
	Pistol,
	Gun
}
