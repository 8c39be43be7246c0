// Stand-in for the ImageEffects render effects: plain behaviours holding their settings, nothing drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize = 3f;
	}

	public class ScreenOverlay : MonoBehaviour
	{
		public float intensity = 1f;
	}
}
