/// <summary>
/// Four phases a weapon passes through: ready, reloading, changing or preparing.
/// </summary>
public enum weaponState{
	Ready,
	Reload,
	Change,
	Preparing
}
