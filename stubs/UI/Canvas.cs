// Stand-in for Unity's Canvas and UnityEngine.UI.GraphicRaycaster: the canvas scale, and a raycaster that is enabled or not.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}
}

namespace UnityEngine.UI
{
	public class GraphicRaycaster : MonoBehaviour
	{
	}
}
