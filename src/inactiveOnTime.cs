/*
 * Deactivates its GameObject timeToInactive seconds after each enable.
 */
using System.Collections;
using UnityEngine;

public class inactiveOnTime : MonoBehaviour
{
	public float timeToInactive = 0.05f;

	private void OnEnable()
	{
		StartCoroutine(Timer());
	}

	IEnumerator Timer()
	{
		yield return new WaitForSeconds(timeToInactive);
		gameObject.SetActive(false);
	}
}
