/*
 * Reads an input script one line at a time and turns each command into engine actions: stepping
 * frames, pointer and key input, clicks on UI objects, reflective calls and field reads on live
 * components, and printing. Start resets the engine loop, registers the scenes and loads the first
 * scene. Execute then hands each line to Run until the input ends or the quit flag is set. Quit
 * sends OnApplicationQuit to all objects and raises that flag, which stops both Execute and any
 * Frames loop still running. Find gives Call and Read their target, the first active component
 * whose type has the given name, and Format prints what they return.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
	// Runs the frame loop and the input-script commands (see README.md).
	public class GameHost
	{
		/// <summary>
		/// The scene Start loads once the engine loop is reset and the scenes are registered.
		/// </summary>
		public const string c_sFirstScene = "Splash";

		/// <summary>
		/// Only Quit sets this flag. Execute checks it before reading each line and Frames checks
		/// it before each step, so a quit in the middle of "frames 100" skips the remaining frames
		/// and the rest of the script.
		/// </summary>
		private bool m_bQuit;

		public void Start()
		{
			EngineLoop.Reset();
			Scenes.RegisterAll();
			// Removing the handler before adding it keeps a single subscription when Start runs
			// more than once. Removing a handler that was never added does nothing.
			SceneManager.sceneLoaded -= OnSceneLoaded;
			SceneManager.sceneLoaded += OnSceneLoaded;
			// The handler is attached before this load, so the first scene's load is logged too.
			SceneManager.LoadScene(c_sFirstScene);
		}

		private static void OnSceneLoaded(Scene tScene, LoadSceneMode eMode)
		{
			// The invariant culture keeps a decimal point whatever the machine's locale, and F2
			// gives two decimals, as in "1.50 s".
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[host] scene loaded: {0} (at {1:F2} s)", tScene.name, Time.unscaledTime));
		}

		public void Execute(TextReader tInput)
		{
			string sLine;
			// The flag is tested before ReadLine, so no line is consumed after a quit. A null line
			// means the input has ended.
			while (!m_bQuit && (sLine = tInput.ReadLine()) != null)
			{
				try
				{
					Run(sLine);
				}
				catch (Exception e)
				{
					// a mistake in a command, or an exception from what it calls: logged as Unity logs a script's, and the next command runs
					Debug.LogException(e);
				}
			}
		}

		public void Quit()
		{
			EngineLoop.SendToAll("OnApplicationQuit", null);
			m_bQuit = true;
		}

		public void Frames(int iCount)
		{
			// A count of zero or less runs no frames.
			for (int i = 0; i < iCount && !m_bQuit; i++)
			{
				EngineLoop.Step();
				// The flag is cleared before Quit so that a later Frames call does not quit again
				// on the same request. Quit then ends this loop through m_bQuit.
				if (Application.m_bQuitRequested)
				{
					Application.m_bQuitRequested = false;
					Quit();
				}
			}
		}

		public void Run(string sLine)
		{
			// Splitting on spaces and tabs with empty entries dropped turns "  tap   10 20" into
			// tap, 10, 20. A blank line or one whose first word starts with # is skipped.
			string[] tWords = sLine.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (tWords.Length == 0 || tWords[0].StartsWith("#"))
			{
				return;
			}
			switch (tWords[0])
			{
				case "frames":
					// A missing or non-numeric count throws here, and Execute logs the exception.
					Frames(int.Parse(tWords[1], CultureInfo.InvariantCulture));
					break;
				case "seconds":
					// Seconds are divided by the frame length and rounded to the nearest whole
					// frame. Math.Round rounds halves to even, so a time exactly 2.5 frames long
					// runs 2 frames and one 3.5 frames long runs 4.
					Frames((int)Math.Round(float.Parse(tWords[1], CultureInfo.InvariantCulture) / Time.c_fFrameSeconds));
					break;
				case "press":
					// Without two coordinates the pointer goes to the screen's centre
					// (PointArgument).
					Input.SetPointer(true, PointArgument(tWords));
					break;
				case "release":
					Input.SetPointer(false);
					break;
				case "tap":
					// The pointer stays down for exactly one step and is released after it, so
					// that frame sees it pressed.
					Input.SetPointer(true, PointArgument(tWords));
					Frames(1);
					Input.SetPointer(false);
					break;
				case "key":
					// Enum.Parse matches the KeyCode name exactly and throws on an unknown name.
					// One frame runs so the key press is seen.
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), tWords[1]));
					Frames(1);
					break;
				case "call":
					Call(tWords);
					break;
				case "click":
					Click(tWords[1]);
					break;
				case "pause":
					EngineLoop.SendToAll("OnApplicationPause", true);
					break;
				case "resume":
					EngineLoop.SendToAll("OnApplicationPause", false);
					break;
				case "load":
					SceneManager.LoadScene(tWords[1]);
					break;
				case "print":
					// The label is every word after "print". When arguments follow the path, the
					// method is called and its return value is printed. A bare path is read as a
					// field or property through Read.
					Console.WriteLine("[host] " + string.Join(" ", tWords, 1, tWords.Length - 1) + " = " + Format(tWords.Length > 2 ? Call(tWords) : Read(tWords[1])));
					break;
				case "quit":
					Quit();
					break;
				default:
					// An unknown command is only reported, so the script goes on to the next line.
					Console.WriteLine("[host] unknown command: " + sLine);
					break;
			}
		}

		private static Vector2 PointArgument(string[] tWords)
		{
			// Both x and y must be given. A single coordinate is ignored and the centre is used.
			if (tWords.Length >= 3)
			{
				return new Vector2(float.Parse(tWords[1], CultureInfo.InvariantCulture), float.Parse(tWords[2], CultureInfo.InvariantCulture));
			}
			// On a 1080 by 1920 screen this gives (540, 960).
			return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		}

		// the active object whose type has this name
		public static Component Find(string sTypeName)
		{
			// Only MonoBehaviours are searched. The type can be named by its short name or its
			// full name, the first match is returned, and null comes back when none matches.
			foreach (MonoBehaviour tBehaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (tBehaviour.GetType().Name == sTypeName || tBehaviour.GetType().FullName == sTypeName)
				{
					return tBehaviour;
				}
			}
			return null;
		}

		// a click on the active button of that name, if it is interactable; else the event system's pointer events (enter,
		// then up) to the handlers on the active objects of that name
		private static void Click(string sName)
		{
			// The first enabled button with this name is taken. If it is not interactable, the
			// click falls through to the pointer-handler path below instead of being dropped.
			UnityEngine.UI.Button tButton = Array.Find(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>(), b => b.name == sName && b.enabled);
			if (tButton != null && tButton.interactable)
			{
				tButton.onClick.Invoke();
				return;
			}
			// Any enabled behaviour on an object of that name counts when it handles pointer enter
			// or pointer up.
			MonoBehaviour[] tHandlers = Array.FindAll(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(), b => b.name == sName && b.enabled && (b is IPointerEnterHandler || b is IPointerUpHandler));
			if (tHandlers.Length == 0)
			{
				Console.WriteLine("[host] no active, interactable button " + sName);
				return;
			}
			PointerEventData tData = new PointerEventData();
			// Enter reaches every handler before up reaches any of them, and all of them share one
			// event data object.
			Array.ForEach(tHandlers, b => (b as IPointerEnterHandler)?.OnPointerEnter(tData));
			Array.ForEach(tHandlers, b => (b as IPointerUpHandler)?.OnPointerUp(tData));
		}

		// returns what the method returns
		private static object Call(string[] tWords)
		{
			// The split is at the last dot, so "Ns.Type.Method" gives the type "Ns.Type" and the
			// method "Method". A word with no dot throws in Substring, and Execute logs it.
			int iDot = tWords[1].LastIndexOf('.');
			string sType = tWords[1].Substring(0, iDot);
			string sMethod = tWords[1].Substring(iDot + 1);
			Component tTarget = Find(sType);
			if (tTarget == null)
			{
				Console.WriteLine("[host] no active " + sType);
				return null;
			}
			// The argument count is the number of words after the Type.Method word.
			int iCount = tWords.Length - 2;
			foreach (MethodInfo tMethod in tTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] tParameters = tMethod.GetParameters();
				// The given arguments fill the leading parameters, and the first parameter left
				// over must be optional. For M(int a, int b = 2), "call T.M 1" matches with
				// arguments 1 and 2, while "call T.M" does not match. The first matching method in
				// GetMethods order is used.
				if (tMethod.Name == sMethod && iCount <= tParameters.Length && (iCount == tParameters.Length || tParameters[iCount].IsOptional))
				{
					object[] tArguments = new object[tParameters.Length];
					for (int i = 0; i < tParameters.Length; i++)
					{
						// Conversion errors are thrown here, before the try, so they reach Execute
						// rather than the catch below.
						tArguments[i] = i < iCount ? Convert(tWords[i + 2], tParameters[i].ParameterType) : tParameters[i].DefaultValue;
					}
					try
					{
						object tResult = tMethod.Invoke(tTarget, tArguments);
						// An IEnumerator result is started as a coroutine on the target, so "call"
						// can begin a coroutine. The enumerator is still returned, so "print"
						// shows it.
						if (tResult is System.Collections.IEnumerator && tTarget is MonoBehaviour)
						{
							((MonoBehaviour)tTarget).StartCoroutine((System.Collections.IEnumerator)tResult);
						}
						return tResult;
					}
					catch (TargetInvocationException e)
					{
						// The exception thrown inside the called method is logged unwrapped, and
						// the call then yields null.
						Debug.LogException(e.InnerException);
					}
					return null;
				}
			}
			Console.WriteLine("[host] no method " + tWords[1] + " with " + iCount + " arguments");
			return null;
		}

		private static object Convert(string sValue, Type tType)
		{
			// Enums are parsed by member name. Other types go through ChangeType with the
			// invariant culture, so "1.5" becomes 1.5 under any locale. A type that cannot be
			// converted throws.
			if (tType.IsEnum)
			{
				return Enum.Parse(tType, sValue);
			}
			return System.Convert.ChangeType(sValue, tType, CultureInfo.InvariantCulture);
		}

		// Type.member[.member...]: a list's item as .index or member[index], a dictionary's as member[key]; private fields of base classes too
		public static object Read(string sPath)
		{
			// The first part names a component type for Find, and each later part steps one level
			// down. "T.m_tList[2]" splits into T and m_tList[2], and the bracket then selects item
			// 2. A null value anywhere on the path ends the walk, and Read returns null.
			string[] tParts = sPath.Split('.');
			object tValue = Find(tParts[0]);
			for (int i = 1; i < tParts.Length && tValue != null; i++)
			{
				int iIndex;
				// A numeric part indexes the value only when that value is a list. Otherwise it is
				// looked up as a member name.
				if (tValue is System.Collections.IList && int.TryParse(tParts[i], out iIndex))
				{
					tValue = ((System.Collections.IList)tValue)[iIndex];
					continue;
				}
				string[] tIndexed = tParts[i].Split('[', ']');
				Type tType = tValue.GetType();
				FieldInfo tField = tType.GetField(tIndexed[0], BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
				// GetField on the derived type does not return private instance fields declared in
				// base classes, so each base class is searched in turn until the field is found.
				for (Type tBase = tType.BaseType; tField == null && tBase != null; tBase = tBase.BaseType)
				{
					tField = tBase.GetField(tIndexed[0], BindingFlags.Instance | BindingFlags.NonPublic);
				}
				// A property is tried only when no field has the name. If there is neither, the
				// value becomes null.
				PropertyInfo tProperty = tField == null ? tType.GetProperty(tIndexed[0], BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy) : null;
				tValue = tField != null ? tField.GetValue(tValue) : tProperty?.GetValue(tValue);
				if (tIndexed.Length > 1 && tValue != null)
				{
					// A dictionary key is converted to the dictionary's first generic argument, so
					// an enum-keyed dictionary takes the member's name. Any other value is indexed
					// as a list by integer.
					tValue = tValue is System.Collections.IDictionary ? ((System.Collections.IDictionary)tValue)[Convert(tIndexed[1], tValue.GetType().GetGenericArguments()[0])] : ((System.Collections.IList)tValue)[int.Parse(tIndexed[1], CultureInfo.InvariantCulture)];
				}
			}
			return tValue;
		}

		private static string Format(object tValue)
		{
			if (tValue == null)
			{
				return "null";
			}
			// Strings are excluded because they are enumerable as characters. Collections print
			// recursively, so an int array holding 3 and 5 prints as "[3, 5]" and nested lists
			// print nested brackets.
			if (tValue is System.Collections.IEnumerable && !(tValue is string))
			{
				return "[" + string.Join(", ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>((System.Collections.IEnumerable)tValue), Format)) + "]";
			}
			// Formattable values use the invariant culture, so 0.5f prints as "0.5" under any
			// locale.
			return tValue is IFormattable ? ((IFormattable)tValue).ToString(null, CultureInfo.InvariantCulture) : tValue.ToString();
		}
	}
}
