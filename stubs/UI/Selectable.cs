// Stand-in for Unity's UnityEngine.UI Selectable, SpriteState and Button: state only; onClick is a real UnityEvent.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite highlightedSprite;
		public Sprite pressedSprite;
		public Sprite disabledSprite;
	}

	public class Selectable : MonoBehaviour
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		public Transition transition = Transition.ColorTint;
		public SpriteState spriteState;
		public Graphic targetGraphic;
		public bool interactable = true;

		public Image image { get { return targetGraphic as Image; } }
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}
}
