// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: there is no Java here; each call is
// logged with what it is given and answers a default (an object answer is a new stand-in object).
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string m_sName;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			Log("new " + className, args);
		}

		internal AndroidJavaObject(string sName) { m_sName = sName; }

		public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName, new object[0]); }

		public override string ToString() { return m_sName; }

		private T Answer<T>(string sMember, object[] tArgs)
		{
			string sCall = m_sName + "." + sMember;
			Log(sCall, tArgs);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(sCall) : default(T);
		}

		private static void Log(string sCall, object[] tArgs)
		{
			Debug.Log("[Android] " + sCall + "(" + string.Join(", ", tArgs.Select(a => a ?? "null")) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
