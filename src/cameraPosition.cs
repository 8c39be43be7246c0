/// <summary>
/// Two camera placements, standard and shoulder, each with a state for moving toward it.
/// </summary>
public enum cameraPosition{
	Standart,
	Shoulder,
	ToStandart,
	ToShoulder
}
