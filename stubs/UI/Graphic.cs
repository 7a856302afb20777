// Stand-in for Unity's UnityEngine.UI Graphic, Text and Image: they keep what they would show.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public float fillAmount = 1f;
		public Sprite sprite;
		public Sprite overrideSprite;
	}
}
