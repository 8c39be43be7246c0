// Engine stand-in (not Unity): the UI, event-system and scene-management members the game uses.

namespace UnityEngine
{
	public class Sprite : Object { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;
		/// <summary>Kept within 0 and 1, as the engine keeps it.</summary>
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame, through the builder registered with EngineHost.</summary>
		public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
	}
}
