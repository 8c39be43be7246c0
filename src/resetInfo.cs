/*
 * Keeps its object across scene loads unless the static isReset is true, in which case it destroys
 * the object.
 */
using UnityEngine;

public class resetInfo : MonoBehaviour {

	public static bool isReset = false;
	public static int deathCount;

	// Use this for initialization
	void Start () {
		if (!isReset)
		{
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	

}
