// Stand-in for the Unity player loop. The host drives it: it registers the scenes, steps frames and
// sends the application messages. Order in a frame: Start, FixedUpdate, physics, Update, coroutines,
// LateUpdate, end-of-frame coroutines, destruction, a requested scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly List<GameObject> s_tObjects = new List<GameObject>();
		private static readonly List<Coroutine> s_tCoroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_tDestroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly List<Component> s_tPendingAwake = new List<Component>();
		private static readonly Dictionary<string, Action> s_tScenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, MethodInfo[]> s_tMethodCache = new Dictionary<string, MethodInfo[]>();
		private static readonly HashSet<Component> s_tAwoken = new HashSet<Component>();
		private static readonly HashSet<Component> s_tLive = new HashSet<Component>();
		private static readonly HashSet<Component> s_tStarted = new HashSet<Component>();
		private static bool s_bLoading;
		private static bool s_bInFrame;
		private static string s_sPendingScene;

		// physics and other engine systems step here, after FixedUpdate
		public static event Action PhysicsStep;

		public static int ExceptionsLogged { get; private set; }

		public static void RegisterScene(string sName, Action tBuilder)
		{
			s_tScenes[sName] = tBuilder;
		}

		// destroys every object and forgets all state but the registered scenes
		public static void Reset()
		{
			foreach (GameObject tObject in LiveObjects())
			{
				if (tObject.transform.parent == null)
				{
					DestroyNow(tObject);
				}
			}
			s_tObjects.Clear();
			s_tCoroutines.Clear();
			s_tDestroyQueue.Clear();
			s_tPendingAwake.Clear();
			s_tAwoken.Clear();
			s_tLive.Clear();
			s_tStarted.Clear();
			s_sPendingScene = null;
			s_bInFrame = false;
			s_bLoading = false;
			ExceptionsLogged = 0;
			Time.Reset();
			Random.Reset();
			Input.Reset();
			SceneManagement.SceneManager.m_tActiveScene = default(SceneManagement.Scene);
		}

		internal static void Register(GameObject tObject) { s_tObjects.Add(tObject); }

		internal static GameObject[] LiveObjects()
		{
			s_tObjects.RemoveAll(o => o.m_bDestroyed);
			return s_tObjects.ToArray();
		}

		public static void Step()
		{
			s_bInFrame = true;
			Time.Advance();
			foreach (MonoBehaviour tBehaviour in LiveBehaviours(false))
			{
				if (!s_tStarted.Contains(tBehaviour) && IsLive(tBehaviour))
				{
					s_tStarted.Add(tBehaviour);
					CallMessage(tBehaviour, "Start", null);
				}
			}
			// FixedUpdate and PhysicsStep run exactly once per Step, whatever time has passed,
			// whereas Unity runs them zero or more times per frame to keep a fixed timestep.
			CallOnStarted("FixedUpdate");
			PhysicsStep?.Invoke();
			CallOnStarted("Update");
			ResumeCoroutines(false);
			CallOnStarted("LateUpdate");
			ResumeCoroutines(true);
			// Destroys fall due here by Time.time, after the end-of-frame coroutines have run;
			// Unity destroys before rendering, so its WaitForEndOfFrame code never sees an object
			// destroyed earlier in the frame, while here it still does.
			for (int i = 0; i < s_tDestroyQueue.Count; i++)
			{
				if (Time.time >= s_tDestroyQueue[i].Value)
				{
					Object tObject = s_tDestroyQueue[i].Key;
					s_tDestroyQueue.RemoveAt(i--);
					DestroyNow(tObject);
				}
			}
			s_bInFrame = false;
			Input.EndFrame();
			if (s_sPendingScene != null)
			{
				string sScene = s_sPendingScene;
				s_sPendingScene = null;
				LoadNow(sScene);
			}
		}

		// OnApplicationPause, OnApplicationFocus, OnApplicationQuit... to every active script
		public static void SendToAll(string sMessage, object tArgument)
		{
			foreach (MonoBehaviour tBehaviour in LiveBehaviours(false))
			{
				if (tBehaviour.gameObject.activeInHierarchy)
				{
					CallMessage(tBehaviour, sMessage, tArgument == null ? null : new object[] { tArgument });
				}
			}
		}

		private static List<MonoBehaviour> LiveBehaviours(bool bStartedOnly)
		{
			List<MonoBehaviour> tFound = new List<MonoBehaviour>();
			foreach (GameObject tObject in LiveObjects())
			{
				foreach (Component tComponent in tObject.m_tComponents)
				{
					MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
					if (tBehaviour != null && (!bStartedOnly || s_tStarted.Contains(tBehaviour)))
					{
						tFound.Add(tBehaviour);
					}
				}
			}
			return tFound;
		}

		private static bool IsLive(Behaviour tBehaviour)
		{
			return !tBehaviour.m_bDestroyed && tBehaviour.m_bEnabled && s_tLive.Contains(tBehaviour);
		}

		private static void CallOnStarted(string sMessage)
		{
			foreach (MonoBehaviour tBehaviour in LiveBehaviours(true))
			{
				if (IsLive(tBehaviour))
				{
					CallMessage(tBehaviour, sMessage, null);
				}
			}
		}

		internal static void ComponentAdded(Component tComponent)
		{
			if (s_bLoading)
			{
				s_tPendingAwake.Add(tComponent);
			}
			else if (tComponent.gameObject.activeInHierarchy)
			{
				Wake(tComponent);
			}
		}

		private static void Wake(Component tComponent)
		{
			if (tComponent.m_bDestroyed)
			{
				return;
			}
			if (s_tAwoken.Add(tComponent))
			{
				CallMessage(tComponent, "Awake", null);
			}
			Behaviour tBehaviour = tComponent as Behaviour;
			if (tBehaviour != null && tBehaviour.m_bEnabled && !tBehaviour.m_bDestroyed && tBehaviour.gameObject.activeInHierarchy && s_tLive.Add(tBehaviour))
			{
				CallMessage(tBehaviour, "OnEnable", null);
			}
		}

		internal static void Activate(GameObject tObject)
		{
			if (!tObject.activeInHierarchy)
			{
				return;
			}
			List<Component> tComponents = new List<Component>();
			CollectActive(tObject, tComponents);
			if (s_bLoading)
			{
				s_tPendingAwake.AddRange(tComponents);
				return;
			}
			foreach (Component tComponent in tComponents)
			{
				if (tComponent.gameObject.activeInHierarchy)
				{
					Wake(tComponent);
				}
			}
		}

		private static void CollectActive(GameObject tObject, List<Component> tComponents)
		{
			if (!tObject.m_bActiveSelf)
			{
				return;
			}
			tComponents.AddRange(tObject.m_tComponents);
			for (int i = 0; i < tObject.transform.childCount; i++)
			{
				CollectActive(tObject.transform.GetChild(i).gameObject, tComponents);
			}
		}

		// called while the object is still active
		internal static void Deactivate(GameObject tObject)
		{
			if (tObject.activeInHierarchy)
			{
				DeactivatedByParent(tObject);
			}
		}

		internal static void DeactivatedByParent(GameObject tObject)
		{
			List<Component> tComponents = new List<Component>();
			CollectActive(tObject, tComponents);
			foreach (Component tComponent in tComponents)
			{
				Disable(tComponent);
				StopCoroutines(tComponent as MonoBehaviour, c => true);
			}
		}

		private static void Disable(Component tComponent)
		{
			if (s_tLive.Remove(tComponent))
			{
				CallMessage(tComponent, "OnDisable", null);
			}
		}

		internal static void EnabledChanged(Behaviour tBehaviour)
		{
			if (!s_tAwoken.Contains(tBehaviour) || !tBehaviour.gameObject.activeInHierarchy)
			{
				return;
			}
			if (tBehaviour.m_bEnabled)
			{
				Wake(tBehaviour);
			}
			else
			{
				Disable(tBehaviour);
			}
		}

		internal static void QueueDestroy(Object tObject, float fDelay)
		{
			s_tDestroyQueue.Add(new KeyValuePair<Object, float>(tObject, Time.time + fDelay));
		}

		internal static void DestroyNow(Object tObject)
		{
			if (tObject.m_bDestroyed)
			{
				return;
			}
			GameObject tGameObject = tObject as GameObject;
			if (tGameObject != null)
			{
				if (tGameObject.activeInHierarchy)
				{
					DeactivatedByParent(tGameObject);
				}
				while (tGameObject.transform.childCount > 0)
				{
					Transform tChild = tGameObject.transform.GetChild(0);
					tChild.DetachFromParent();
					DestroyNow(tChild.gameObject);
				}
				foreach (Component tComponent in tGameObject.m_tComponents.ToArray())
				{
					DestroyComponent(tComponent);
				}
				tGameObject.transform.DetachFromParent();
				tGameObject.m_bDestroyed = true;
				return;
			}
			Component tOwned = tObject as Component;
			if (tOwned != null)
			{
				if (tOwned is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted.");
					return;
				}
				DestroyComponent(tOwned);
				tOwned.gameObject.m_tComponents.Remove(tOwned);
				return;
			}
			tObject.m_bDestroyed = true;
		}

		private static void DestroyComponent(Component tComponent)
		{
			Disable(tComponent);
			StopCoroutines(tComponent as MonoBehaviour, c => true);
			if (s_tAwoken.Remove(tComponent))
			{
				CallMessage(tComponent, "OnDestroy", null);
			}
			s_tStarted.Remove(tComponent);
			tComponent.m_bDestroyed = true;
		}

		internal static void RequestScene(string sName)
		{
			if (!s_tScenes.ContainsKey(sName))
			{
				Debug.LogError("Scene '" + sName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (s_bInFrame)
			{
				s_sPendingScene = sName;
			}
			else
			{
				LoadNow(sName);
			}
		}

		private static void LoadNow(string sName)
		{
			foreach (GameObject tObject in LiveObjects())
			{
				if (tObject.transform.parent == null && !tObject.m_bDontDestroyOnLoad)
				{
					DestroyNow(tObject);
				}
			}
			SceneManagement.Scene tScene = new SceneManagement.Scene(sName);
			SceneManagement.SceneManager.m_tActiveScene = tScene;
			s_bLoading = true;
			try
			{
				s_tScenes[sName]();
			}
			finally
			{
				s_bLoading = false;
			}
			List<Component> tPending = new List<Component>(s_tPendingAwake);
			s_tPendingAwake.Clear();
			foreach (Component tComponent in tPending)
			{
				if (tComponent.gameObject.activeInHierarchy)
				{
					Wake(tComponent);
				}
			}
			SceneManagement.SceneManager.RaiseSceneLoaded(tScene);
		}

		// messages are found by name, private ones too, as Unity does
		internal static bool CallMessage(Component tTarget, string sName, object[] tArguments)
		{
			MethodInfo[] tMethods = FindMethods(tTarget.GetType(), sName);
			if (tMethods.Length == 0)
			{
				return false;
			}
			int iCount = tArguments == null ? 0 : tArguments.Length;
			MethodInfo tMethod = Array.Find(tMethods, m => m.GetParameters().Length == iCount) ?? Array.Find(tMethods, m => m.GetParameters().Length == 0);
			if (tMethod == null)
			{
				return false;
			}
			object tResult = Invoke(tTarget, tMethod, tMethod.GetParameters().Length == 0 ? null : tArguments);
			if (tResult is IEnumerator && tTarget is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)tTarget, (IEnumerator)tResult);
			}
			return true;
		}

		internal static object CallMethod(Component tTarget, string sName, object[] tArguments)
		{
			int iCount = tArguments == null ? 0 : tArguments.Length;
			MethodInfo tMethod = Array.Find(FindMethods(tTarget.GetType(), sName), m => m.GetParameters().Length == iCount);
			if (tMethod == null)
			{
				Debug.LogError("Trying to call method " + tTarget.GetType().Name + "." + sName + " which does not exist");
				return null;
			}
			return Invoke(tTarget, tMethod, tArguments);
		}

		private static object Invoke(object tTarget, MethodInfo tMethod, object[] tArguments)
		{
			try
			{
				return tMethod.Invoke(tTarget, tArguments);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			ExceptionsLogged++;
			Console.WriteLine(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}

		private static MethodInfo[] FindMethods(Type tType, string sName)
		{
			string sKey = tType.FullName + "." + sName;
			MethodInfo[] tFound;
			if (!s_tMethodCache.TryGetValue(sKey, out tFound))
			{
				List<MethodInfo> tList = new List<MethodInfo>();
				for (Type t = tType; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (MethodInfo tMethod in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (tMethod.Name == sName && !tMethod.IsGenericMethod && !tList.Exists(m => m.GetBaseDefinition() == tMethod.GetBaseDefinition()))
						{
							tList.Add(tMethod);
						}
					}
				}
				tFound = tList.ToArray();
				s_tMethodCache[sKey] = tFound;
			}
			return tFound;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour tOwner, IEnumerator tRoutine)
		{
			if (tRoutine == null)
			{
				return null;
			}
			Coroutine tCoroutine = new Coroutine();
			tCoroutine.m_tOwner = tOwner;
			tCoroutine.m_tRoutine = tRoutine;
			s_tCoroutines.Add(tCoroutine);
			Advance(tCoroutine);
			return tCoroutine;
		}

		internal static void StopCoroutines(MonoBehaviour tOwner, Predicate<Coroutine> tWhich)
		{
			if (tOwner == null && ReferenceEquals(tOwner, null))
			{
				return;
			}
			foreach (Coroutine tCoroutine in s_tCoroutines)
			{
				if (tCoroutine.m_tOwner == (object)tOwner && tWhich(tCoroutine))
				{
					tCoroutine.m_bDone = true;
				}
			}
		}

		private static void Advance(Coroutine tCoroutine)
		{
			bool bMoved;
			try
			{
				bMoved = tCoroutine.m_tRoutine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				bMoved = false;
			}
			if (!bMoved)
			{
				tCoroutine.m_bDone = true;
				return;
			}
			object tCurrent = tCoroutine.m_tRoutine.Current;
			tCoroutine.m_iYieldFrame = Time.frameCount;
			if (tCurrent is WaitForSeconds)
			{
				WaitForSeconds tWait = (WaitForSeconds)tCurrent;
				tWait.m_fUntil = Time.time + tWait.m_fSeconds;
			}
			else if (tCurrent is IEnumerator)
			{
				tCurrent = StartCoroutine(tCoroutine.m_tOwner, (IEnumerator)tCurrent);
			}
			tCoroutine.m_tWaitingOn = tCurrent is YieldInstruction ? tCurrent : null;
		}

		private static void ResumeCoroutines(bool bEndOfFrame)
		{
			foreach (Coroutine tCoroutine in s_tCoroutines.ToArray())
			{
				if (tCoroutine.m_bDone)
				{
					continue;
				}
				if (tCoroutine.m_tOwner.m_bDestroyed || !tCoroutine.m_tOwner.gameObject.activeInHierarchy)
				{
					tCoroutine.m_bDone = true;
					continue;
				}
				YieldInstruction tWait = tCoroutine.m_tWaitingOn as YieldInstruction;
				if ((tWait is WaitForEndOfFrame) != bEndOfFrame)
				{
					continue;
				}
				if (bEndOfFrame || (Time.frameCount > tCoroutine.m_iYieldFrame && (tWait == null || !tWait.KeepWaiting())))
				{
					Advance(tCoroutine);
				}
			}
			s_tCoroutines.RemoveAll(c => c.m_bDone);
		}
	}
}
