// Stand-in for Unity's UnityEngine.UI Selectable, SpriteState and Button: state only (a sprite-swap button shows its
// disabled sprite while not interactable); onClick is a real UnityEvent.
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
			ColorTint,
			SpriteSwap
		}

		public Transition transition = Transition.ColorTint;
		public SpriteState spriteState;
		public Graphic targetGraphic;
		[SerializeField]
		private bool m_bInteractable = true;

		public bool interactable
		{
			get { return m_bInteractable; }
			set
			{
				m_bInteractable = value;
				if (transition == Transition.SpriteSwap && image != null)
				{
					image.overrideSprite = value ? null : spriteState.disabledSprite;
				}
			}
		}

		public Image image { get { return targetGraphic as Image; } }
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}
}
