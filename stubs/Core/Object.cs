// Stand-in for Unity's UnityEngine.Object: names, destruction (a destroyed object equals null),
// Instantiate as a prefab clone, and the object searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int s_iNextInstanceId = 1;

		private string m_sName;
		private readonly int m_iInstanceId;
		internal bool m_bDestroyed;

		public Object()
		{
			m_iInstanceId = s_iNextInstanceId++;
		}

		public virtual string name
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		public int GetInstanceID() { return m_iInstanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool bANull = IsNull(a);
			bool bBNull = IsNull(b);
			if (bANull || bBNull)
			{
				return bANull && bBNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_bDestroyed); }
		public override int GetHashCode() { return m_iInstanceId; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				EngineLoop.QueueDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				EngineLoop.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject tObject = target as GameObject ?? (target as Component)?.gameObject;
			if (tObject != null)
			{
				tObject.transform.root.gameObject.m_bDontDestroyOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>
		/// Only components are searched, so asking for GameObject gives null here, and
		/// FindObjectsOfType below gives an empty array for it, whereas Unity returns active
		/// GameObjects for that type.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject tObject in EngineLoop.LiveObjects())
			{
				if (tObject.activeInHierarchy)
				{
					Component tFound = tObject.GetComponent(type);
					if (tFound != null)
					{
						return tFound;
					}
				}
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> tFound = new List<T>();
			foreach (GameObject tObject in EngineLoop.LiveObjects())
			{
				if (tObject.activeInHierarchy)
				{
					foreach (Component tComponent in tObject.m_tComponents)
					{
						if (tComponent is T)
						{
							tFound.Add((T)(Object)tComponent);
						}
					}
				}
			}
			return tFound.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

		private static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject tSource = original as GameObject ?? (original as Component)?.gameObject;
			if (tSource == null)
			{
				Object tCopy = (Object)Activator.CreateInstance(original.GetType(), true);
				Dictionary<Object, Object> tNoMap = new Dictionary<Object, Object>();
				CopySerializedFields(original, tCopy, tNoMap, original.GetType(), typeof(Object));
				tCopy.name = original.name + "(Clone)";
				return tCopy;
			}

			Dictionary<Object, Object> tMap = new Dictionary<Object, Object>();
			GameObject tClone = CloneHierarchy(tSource, tMap);
			tClone.name = tSource.name + "(Clone)";
			Transform tTransform = tClone.transform;
			if (position != null)
			{
				tTransform.position = position.Value;
				tTransform.rotation = rotation.Value;
			}
			foreach (KeyValuePair<Object, Object> tPair in tMap)
			{
				if (tPair.Key is Component && !(tPair.Key is Transform))
				{
					CopySerializedFields(tPair.Key, tPair.Value, tMap, tPair.Key.GetType(), typeof(Component));
				}
			}
			EngineLoop.Activate(tClone);
			return original is GameObject ? tClone : tMap[original];
		}

		private static GameObject CloneHierarchy(GameObject tSource, Dictionary<Object, Object> tMap)
		{
			GameObject tClone = new GameObject(tSource.name, tSource.transform.GetType());
			tClone.tag = tSource.tag;
			tClone.layer = tSource.layer;
			tClone.m_bActiveSelf = tSource.m_bActiveSelf;
			tMap[tSource] = tClone;
			Transform tFrom = tSource.transform;
			tMap[tFrom] = tClone.transform;
			tClone.transform.localPosition = tFrom.localPosition;
			tClone.transform.localRotation = tFrom.localRotation;
			tClone.transform.localScale = tFrom.localScale;
			CopySerializedFields(tFrom, tClone.transform, tMap, tFrom.GetType(), typeof(Transform));
			foreach (Component tComponent in tSource.m_tComponents)
			{
				if (!(tComponent is Transform))
				{
					Component tCopy = tClone.CreateComponent(tComponent.GetType());
					if (tComponent is Behaviour)
					{
						((Behaviour)tCopy).m_bEnabled = ((Behaviour)tComponent).m_bEnabled;
					}
					tMap[tComponent] = tCopy;
				}
			}
			for (int i = 0; i < tFrom.childCount; i++)
			{
				GameObject tChild = CloneHierarchy(tFrom.GetChild(i).gameObject, tMap);
				tChild.transform.SetParent(tClone.transform, false);
			}
			return tClone;
		}

		// as Unity's serialisation: public fields and [SerializeField] ones, references into the clone remapped
		private static void CopySerializedFields(object tFrom, object tTo, Dictionary<Object, Object> tMap, Type tType, Type tStop)
		{
			for (; tType != null && tType != tStop && tType != typeof(object); tType = tType.BaseType)
			{
				foreach (FieldInfo tField in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (tField.IsInitOnly || tField.IsNotSerialized || (!tField.IsPublic && tField.GetCustomAttribute<SerializeField>() == null))
					{
						continue;
					}
					tField.SetValue(tTo, CopyValue(tField.GetValue(tFrom), tMap, 0));
				}
			}
		}

		private static object CopyValue(object tValue, Dictionary<Object, Object> tMap, int iDepth)
		{
			if (tValue == null || tValue is string || tValue.GetType().IsValueType || tValue is Delegate)
			{
				return tValue;
			}
			if (tValue is Object)
			{
				Object tMapped;
				return tMap.TryGetValue((Object)tValue, out tMapped) ? tMapped : tValue;
			}
			if (iDepth > 8)
			{
				return tValue;
			}
			if (tValue is Array)
			{
				Array tArray = (Array)((Array)tValue).Clone();
				for (int i = 0; i < tArray.Length; i++)
				{
					tArray.SetValue(CopyValue(tArray.GetValue(i), tMap, iDepth + 1), i);
				}
				return tArray;
			}
			Type tType = tValue.GetType();
			if (tType.IsGenericType && tType.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList tList = (IList)Activator.CreateInstance(tType);
				foreach (object tItem in (IList)tValue)
				{
					tList.Add(CopyValue(tItem, tMap, iDepth + 1));
				}
				return tList;
			}
			if (tType.IsSerializable && tType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object tCopy = Activator.CreateInstance(tType, true);
				CopySerializedFields(tValue, tCopy, tMap, tType, typeof(object));
				return tCopy;
			}
			// A public or [SerializeField] field of a type Unity does not serialise, such as a
			// Dictionary or a delegate, keeps the original's reference here, so the clone and the
			// original share it; Unity leaves such a field as the clone's own constructor set it.
			return tValue;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_tComponents = new List<Component>();
		internal bool m_bActiveSelf = true;
		internal bool m_bDontDestroyOnLoad;
		private Transform m_tTransform;

		/// <summary>
		/// Any string is accepted here, whereas Unity's tag setter throws for a tag that is not
		/// defined.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, whereas Unity logs an error and leaves the layer unchanged for
		/// a value outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_tTransform = (Transform)CreateComponent(Array.Find(components, t => t.IsSubclassOf(typeof(Transform))) ?? typeof(Transform));
			EngineLoop.Register(this);
			foreach (Type tType in components)
			{
				if (!typeof(Transform).IsAssignableFrom(tType))
				{
					AddComponent(tType);
				}
			}
		}

		public Transform transform { get { return m_tTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_tTransform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_bActiveSelf)
					{
						return false;
					}
				}
				return !m_bDestroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_bActiveSelf)
			{
				return;
			}
			if (value)
			{
				m_bActiveSelf = true;
				EngineLoop.Activate(this);
			}
			else
			{
				EngineLoop.Deactivate(this);
				m_bActiveSelf = false;
			}
		}

		public bool CompareTag(string sTag) { return tag == sTag; }

		internal Component CreateComponent(Type tType)
		{
			Component tComponent = (Component)Activator.CreateInstance(tType, true);
			InitSerializedFields(tComponent, tType, 0);
			tComponent.m_tGameObject = this;
			tComponent.name = name;
			m_tComponents.Add(tComponent);
			return tComponent;
		}

		// as Unity's serialiser leaves a loaded object: no serialised string, list, array or plain class is null
		private static void InitSerializedFields(object tTarget, Type tType, int iDepth)
		{
			for (; tType != null && tType != typeof(Component) && tType != typeof(object); tType = tType.BaseType)
			{
				foreach (FieldInfo tField in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type tFieldType = tField.FieldType;
					if (tField.IsInitOnly || tField.IsNotSerialized || (!tField.IsPublic && tField.GetCustomAttribute<SerializeField>() == null) || tField.GetValue(tTarget) != null)
					{
						continue;
					}
					if (tFieldType == typeof(string))
					{
						tField.SetValue(tTarget, "");
					}
					else if (tFieldType.IsArray && tFieldType.GetArrayRank() == 1)
					{
						tField.SetValue(tTarget, Array.CreateInstance(tFieldType.GetElementType(), 0));
					}
					else if (tFieldType.IsGenericType && tFieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						tField.SetValue(tTarget, Activator.CreateInstance(tFieldType));
					}
					else if (iDepth < 4 && tFieldType.IsClass && !tFieldType.IsGenericType && tFieldType.IsSerializable && !typeof(Object).IsAssignableFrom(tFieldType) && !typeof(Delegate).IsAssignableFrom(tFieldType) && tFieldType.GetConstructor(Type.EmptyTypes) != null)
					{
						object tValue = Activator.CreateInstance(tFieldType);
						InitSerializedFields(tValue, tFieldType, iDepth + 1);
						tField.SetValue(tTarget, tValue);
					}
				}
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component tComponent = CreateComponent(componentType);
			EngineLoop.ComponentAdded(tComponent);
			return tComponent;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component tComponent in m_tComponents)
			{
				if (!tComponent.m_bDestroyed && type.IsInstanceOfType(tComponent))
				{
					return tComponent;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> tFound = new List<T>();
			foreach (Component tComponent in m_tComponents)
			{
				if (!tComponent.m_bDestroyed && tComponent is T)
				{
					tFound.Add((T)(object)tComponent);
				}
			}
			return tFound.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] tFound = GetComponentsInChildren<T>(includeInactive);
			return tFound.Length > 0 ? tFound[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> tFound = new List<T>();
			CollectInChildren(this, includeInactive, tFound);
			return tFound.ToArray();
		}

		private static void CollectInChildren<T>(GameObject tObject, bool bIncludeInactive, List<T> tFound)
		{
			if (!bIncludeInactive && !tObject.activeInHierarchy)
			{
				return;
			}
			tFound.AddRange(tObject.GetComponents<T>());
			for (int i = 0; i < tObject.transform.childCount; i++)
			{
				CollectInChildren(tObject.transform.GetChild(i).gameObject, bIncludeInactive, tFound);
			}
		}

		/// <summary>
		/// Inactive parents are searched too, whereas Unity's overload without includeInactive
		/// returns components only from active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_tTransform; t != null; t = t.parent)
			{
				T tFound = t.gameObject.GetComponent<T>();
				if (tFound != null)
				{
					return tFound;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			bool bReceived = false;
			foreach (Component tComponent in m_tComponents.ToArray())
			{
				if (tComponent is MonoBehaviour && !tComponent.m_bDestroyed)
				{
					bReceived |= EngineLoop.CallMessage(tComponent, methodName, null);
				}
			}
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject tObject in EngineLoop.LiveObjects())
			{
				if (tObject.transform.parent == null && tObject.activeInHierarchy)
				{
					if (tObject.name == name)
					{
						return tObject;
					}
					// A name that starts with '/' matches no root here, so it falls through to the
					// loop below, which finds only an object whose own name is that whole string.
					// Unity takes such a name as a path from a root.
					int iSlash = name.IndexOf('/');
					if (iSlash > 0 && name.Substring(0, iSlash) == tObject.name)
					{
						Transform tChild = tObject.transform.Find(name.Substring(iSlash + 1));
						if (tChild != null && tChild.gameObject.activeInHierarchy)
						{
							return tChild.gameObject;
						}
					}
				}
			}
			foreach (GameObject tObject in EngineLoop.LiveObjects())
			{
				if (tObject.name == name && tObject.activeInHierarchy)
				{
					return tObject;
				}
			}
			return null;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class Component : Object
	{
		internal GameObject m_tGameObject;

		public GameObject gameObject { get { return m_tGameObject; } }
		public Transform transform { get { return m_tGameObject.transform; } }

		public override string name
		{
			get { return m_tGameObject != null ? m_tGameObject.name : base.name; }
			set { if (m_tGameObject != null) m_tGameObject.name = value; else base.name = value; }
		}

		public T GetComponent<T>() { return m_tGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_tGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_tGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_tGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_tGameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options) { m_tGameObject.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (value != m_bEnabled)
				{
					m_bEnabled = value;
					EngineLoop.EnabledChanged(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_bEnabled && m_tGameObject.activeInHierarchy; } }
	}
}
