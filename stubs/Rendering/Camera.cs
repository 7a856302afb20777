// Stand-in for Unity's UnityEngine.Camera: its view settings and the point conversions between
// world, viewport and screen (perspective or orthographic); nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public RenderTexture targetTexture;

		// the first active enabled camera tagged MainCamera, else the first active enabled one
		public static Camera main
		{
			get
			{
				Camera tFirst = null;
				foreach (GameObject tObject in EngineLoop.LiveObjects())
				{
					Camera tCamera = tObject.GetComponent<Camera>();
					if (tCamera != null && tCamera.isActiveAndEnabled)
					{
						if (tObject.CompareTag("MainCamera"))
						{
							return tCamera;
						}
						tFirst = tFirst ?? tCamera;
					}
				}
				return tFirst;
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		public void Render() { }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 tLocal = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 tHalf = HalfView(tLocal.z);
			return new Vector3(0.5f + tLocal.x / (2f * tHalf.x), 0.5f + tLocal.y / (2f * tHalf.y), tLocal.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 tHalf = HalfView(position.z);
			Vector3 tLocal = new Vector3((position.x - 0.5f) * 2f * tHalf.x, (position.y - 0.5f) * 2f * tHalf.y, position.z);
			return transform.position + transform.rotation * tLocal;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// half the width and height of the view at a distance in front of the camera
		private Vector2 HalfView(float fDistance)
		{
			float fHalfHeight = orthographic ? orthographicSize : fDistance * Mathf.Tan(0.5f * fieldOfView * Mathf.Deg2Rad);
			return new Vector2(fHalfHeight * aspect, fHalfHeight);
		}
	}
}
