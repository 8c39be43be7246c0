/// <summary>
/// Four weapon availability outcomes: ready, needing reload, empty or not available.
/// </summary>
public enum weaponStatus{
	Ready,
	NeedReload,
	Empty,
	NotAvailable
}
