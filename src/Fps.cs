/*
 * Shows a frame-rate label: a coroutine samples FPS while unpaused or shows "Pause", and OnGUI
 * draws it only when showFPS is set.
 */
using UnityEngine;
using System.Collections;

public class Fps : MonoBehaviour
{
	private string label = string.Empty;
	private float count;
	public bool showFPS;
	
	private IEnumerator Start()
	{
		GUI.depth = 2;
		while (true)
		{
			if (Time.timeScale == 1)
			{
				yield return new WaitForSeconds(0.1f);
				// Uses one frame's delta, so 0.02 s reads as 50.
				count = (1 / Time.deltaTime);
				label = "FPS :" + (Mathf.Round(count));
			}
			else
			{
				label = "Pause";
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	private void OnGUI()
	{
		if (!showFPS)
		{
			return;
		}
		GUI.Label(new Rect(5, 40, 100, 25), label);
	}
}
