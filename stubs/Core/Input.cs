// Stand-in for Unity's UnityEngine.Input: mouse button 0 and one touch, and keys, set by the host for each frame;
// the "Mouse X"/"Mouse Y" axes are the pointer's movement since the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static bool s_bHeld;
		private static bool s_bDown;
		private static bool s_bUp;
		private static Vector3 s_tPosition;
		private static Vector3 s_tLastPosition;
		private static readonly HashSet<KeyCode> s_tKeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return s_tPosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_bHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_bDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_bUp; }
		public static bool GetKeyDown(KeyCode key) { return s_tKeysDown.Contains(key); }
		public static float GetAxis(string axisName)
		{
			Vector3 tDelta = s_tPosition - s_tLastPosition;
			return axisName == "Mouse X" ? tDelta.x : (axisName == "Mouse Y" ? tDelta.y : 0f);
		}

		public static int touchCount { get { return s_bHeld || s_bUp ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			Touch tTouch = new Touch();
			tTouch.position = s_tPosition;
			tTouch.deltaPosition = s_tPosition - s_tLastPosition;
			tTouch.phase = s_bDown ? TouchPhase.Began : (s_bUp ? TouchPhase.Ended : (tTouch.deltaPosition.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary));
			return tTouch;
		}

		public static Touch[] touches { get { return touchCount > 0 ? new Touch[] { GetTouch(0) } : new Touch[0]; } }

		// host: the pointer for the frames to come, at a screen point
		public static void SetPointer(bool bDown, Vector2 tPosition)
		{
			s_tPosition = tPosition;
			if (bDown != s_bHeld)
			{
				s_bDown = bDown;
				s_bUp = !bDown;
			}
			s_bHeld = bDown;
		}

		public static void SetPointer(bool bDown) { SetPointer(bDown, s_tPosition); }

		// host: a key that is down for the next frame
		public static void PressKey(KeyCode tKey) { s_tKeysDown.Add(tKey); }

		internal static void EndFrame()
		{
			s_bDown = false;
			s_bUp = false;
			s_tLastPosition = s_tPosition;
			s_tKeysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			s_bHeld = false;
			s_tPosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			s_tLastPosition = s_tPosition;
		}
	}
}
