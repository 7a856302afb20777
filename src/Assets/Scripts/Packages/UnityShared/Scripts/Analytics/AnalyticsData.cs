/*
 * Keeps per-player analytics counters (session times, days played, version updates, absence and
 * reactivation, a user type letter) and persists them with BinaryFormatter under
 * Application.persistentDataPath/Analytics. LoadAnalyticsData reads the saved object through a
 * binder that limits which types may be created, falls back to a fresh instance when the file is
 * missing or unreadable, and then calls Init. Init advances the session and day counters from the
 * current Unix time. Callers then read the fields and write the object back with
 * SaveAnalyticsData.
 */
using System;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace UnityShared.Analytics
{
	[System.Serializable]
	public class AnalyticsData
	{
		public double timeSessionStart;
		public double lastSessionTime;
		public TimeSpan firstDayPlayed;
		private TimeSpan lastDayPlayed;
		public int sessionsToday;
		public double timeSinceLastSession;
		private float lastGameVersion;
		private string lastGameVersionAsStr;
		public int sessionsSinceUpdate;
		public int consecutiveDaysPlaying;
		public TimeSpan reactivationDay;
		private bool playerReactivated;
		public int daysPlayedSinceReactivation;
		public int sessionCountSinceRactivation;
		public int sessionCount;
		public string firstVersion;
		public char userType;
		public int totalGameTime;
		public AnalyticEventMetadata eventMetaData;
		public int spentCount;
		public float lifeTimeSpent;

		/// <summary>
		/// Day fields start at the current Unix time, so a new player's first Init sees a zero-day
		/// gap and gets userType 'n'.
		/// </summary>
		public AnalyticsData()
		{
			timeSessionStart = 0.0;
			firstDayPlayed = HelperUtils.UnixTimeSpan();
			lastDayPlayed = HelperUtils.UnixTimeSpan();
			sessionsToday = 0;
			timeSinceLastSession = 0.0;
			lastSessionTime = 0.0;
			lastGameVersion = -1.0f;
			lastGameVersionAsStr = null;
			sessionsSinceUpdate = 0;
			consecutiveDaysPlaying = 0;
			reactivationDay = HelperUtils.UnixTimeSpan();
			playerReactivated = false;
			daysPlayedSinceReactivation = -1;
			sessionCountSinceRactivation = -1;
			sessionCount = 0;
			firstVersion = null;
			userType = 'x';
			totalGameTime = 0;
            eventMetaData = new AnalyticEventMetadata();
            spentCount = 0;
            lifeTimeSpent = 0;
        }

		public bool PlayerReactivated
		{
			get { return playerReactivated; }
		}

		/// <summary>
		/// Meant to run once per session start: it moves the previous start into lastSessionTime
		/// before overwriting timeSessionStart, so a second call in one session shrinks
		/// timeSinceLastSession to the gap between the two calls.
		/// </summary>
		public void Init()
		{
			// save last session, before updating it
			if (timeSessionStart != 0.0)
			{
				lastSessionTime = timeSessionStart;
			}

			// update session
			timeSessionStart = HelperUtils.UnixTimeStamp();

			TimeSpan currentTime = HelperUtils.UnixTimeSpan();
			// Measured against lastDayPlayed, which moves only after more than 24 hours, so this
			// one value drives the daily reset, the consecutive-days count and the reactivation
			// check. Example: 30 hours since lastDayPlayed gives Days 1, resets sessionsToday and
			// adds one consecutive day.
			TimeSpan sinceLastDay = currentTime - lastDayPlayed;
			// reset consecutive sessions count
			if (sinceLastDay.TotalHours > 24)
			{
				sessionsToday = 0;
				lastDayPlayed = currentTime;
			}

			timeSinceLastSession = lastSessionTime != 0.0 ? timeSessionStart - lastSessionTime : 0.0;
			
			if (firstVersion == null)
			{
				firstVersion = Application.version;
			}

			// try to read as float
			float appVersion = -1.0f;
			// Both branches compare the full strings; the float parse only decides whether
			// lastGameVersion keeps the number or -1. A null lastGameVersionAsStr compares lower
			// than any version, so the first run always resets sessionsSinceUpdate.
			if (float.TryParse(Application.version, out appVersion))
			{
				// current app version is higher than last we played
				if (CompareVersionStrings(Application.version, lastGameVersionAsStr) > 0)
				{
					sessionsSinceUpdate = 0;
					lastGameVersion = appVersion;
					lastGameVersionAsStr = Application.version;
				}
			}
			else
			{
				appVersion = -1.0f;
				string appVersionAsStr = Application.version;
				int versionCompare = CompareVersionStrings(appVersionAsStr, lastGameVersionAsStr);
				if (versionCompare > 0)
				{
					sessionsSinceUpdate = 0;
					lastGameVersion = -1.0f;
					lastGameVersionAsStr = Application.version;
				}
			}

			// update consecutive days played
			if (sinceLastDay.Days == 1)
			{
				consecutiveDaysPlaying ++;
			}
			else if (sinceLastDay.Days > 1)
			{
				consecutiveDaysPlaying = 0;
			}

			// Player has been gone for a while
			if (sinceLastDay.Days > 7)
			{
				// Eight or more whole days away restarts the reactivation window; shorter gaps
				// over 24 hours only add a day to daysPlayedSinceReactivation once a reactivation
				// has happened.
				reactivationDay = currentTime;
				playerReactivated = true;
				daysPlayedSinceReactivation = -1;
				sessionCountSinceRactivation = -1;
			}
			else if (sinceLastDay.TotalHours > 24 && playerReactivated)
			{
				daysPlayedSinceReactivation ++;
			}
			
			// determine user type
			userType = 'x';
			// new player
			if ((currentTime - firstDayPlayed).Days <= 7)
			{
				userType = 'n';
			}
			else if (playerReactivated)
			{
				// reactivated player
				if ((currentTime - reactivationDay).Days <= 7)
				{
					userType = 'r';
				}
			}
		}

		public AnalyticEventMetadata GetAnalyticEventMetadata()
		{
			return eventMetaData;
		}

		//-------------------------------------
		// Save / Load Functions
		//-------------------------------------
		public static void SaveAnalyticsData(AnalyticsData data) 
		{
			// Overwrites analyticsData.dat on each call; serialization errors are logged, not
			// thrown, so the caller cannot tell whether the save succeeded.
			BinaryFormatter bf = new BinaryFormatter();
			string path = Application.persistentDataPath + "/Analytics";
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			FileStream file = File.Create(path + "/analyticsData.dat");
			try
			{
				bf.Serialize(file, data);
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
			}
			finally
			{
				file.Close();
				file.Dispose();
			}
		}

		public static void LoadAnalyticsData(out AnalyticsData data)
		{
			// A missing file, or a Deserialize exception including a binder rejection, leaves this
			// fresh instance in place.
			data = new AnalyticsData();

			string path = Application.persistentDataPath + "/Analytics/analyticsData.dat";
			if (File.Exists(path))
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new AnalyticsDataBinder();
				FileStream file = File.Open(path, FileMode.Open);

				try
				{
					data = (AnalyticsData)bf.Deserialize(file);
					file.Close();
				}
				catch (Exception e)
				{
					Debug.LogError(e.Message);
				}
				finally
				{
					file.Close();
					file.Dispose();
				}
			}
			data.Init();
		}

		/// <summary>
		/// Resolves each serialized type by name and admits only this assembly's types, primitives,
		/// enums, string, object, TimeSpan, DateTime, decimal, arrays of admitted types and
		/// System.Collections.Generic types whose arguments are all admitted; anything else, or an
		/// unresolved name, throws SerializationException.
		/// </summary>
		private sealed class AnalyticsDataBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type != null && IsAllowed(type))
				{
					return type;
				}
				throw new SerializationException("Unexpected type in analytics data: " + typeName);
			}

			private static bool IsAllowed(Type type)
			{
				if (type.IsArray)
				{
					return IsAllowed(type.GetElementType());
				}
				if (type.Assembly == typeof(AnalyticsData).Assembly)
				{
					return true;
				}
				if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object) ||
					type == typeof(TimeSpan) || type == typeof(DateTime) || type == typeof(decimal))
				{
					return true;
				}
				if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
				{
					foreach (Type argument in type.GetGenericArguments())
					{
						if (!IsAllowed(argument))
						{
							return false;
						}
					}
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Compares dot-separated parts as integers, padding the shorter version with zeros and
		/// treating a non-numeric part as -1; null or empty sorts below any non-empty string.
		/// Example: "1.10" vs "1.9" gives 1, "1.2" vs "1.2.0" gives 0.
		/// </summary>
		private int CompareVersionStrings(string i_versionStrA, string i_versionStrB)
		{
			int retVal = 0;

			if (string.IsNullOrEmpty(i_versionStrA) && string.IsNullOrEmpty(i_versionStrB))
			{
				retVal = 0;
			}
			else if (string.IsNullOrEmpty(i_versionStrA) && !string.IsNullOrEmpty(i_versionStrB))
			{
				retVal = -1;
			}
			else if (!string.IsNullOrEmpty(i_versionStrA) && string.IsNullOrEmpty(i_versionStrB))
			{
				retVal = 1;
			}
			else if (i_versionStrA == i_versionStrB)
			{
				retVal = 0;
			}
			else
			{
				string[] splitA = i_versionStrA.Split('.');
				string[] splitB = i_versionStrB.Split('.');

				int maxPartialVersions = Mathf.Max(splitA.Length, splitB.Length);

				int[] partialVersionsA = new int[maxPartialVersions];
				int[] partialVersionsB = new int[maxPartialVersions];

				for (int index0 = 0; index0 < maxPartialVersions; index0 += 1)
				{
					if (index0 < splitA.Length)
					{
						int parsed = -1;
						if (Int32.TryParse(splitA[index0], out parsed))
						{
							partialVersionsA[index0] = parsed;
						}
						else
						{
							partialVersionsA[index0] = -1;
						}
					}
					else
					{
						partialVersionsA[index0] = 0;
					}

					if (index0 < splitB.Length)
					{
						int parsed = -1;
						if (Int32.TryParse(splitB[index0], out parsed))
						{
							partialVersionsB[index0] = parsed;
						}
						else
						{
							partialVersionsB[index0] = -1;
						}
					}
					else
					{
						partialVersionsB[index0] = 0;
					}
				}

				for (int index0 = 0; index0 < maxPartialVersions; index0 += 1)
				{
					if (partialVersionsA[index0] > partialVersionsB[index0])
					{
						retVal = 1;
						break;
					}
					else if (partialVersionsA[index0] < partialVersionsB[index0])
					{
						retVal = -1;
						break;
					}
					else
					{
						if (index0 == maxPartialVersions - 1)
						{
							retVal = 0;
						}
					}
				}
			}

			return retVal;
		}
	}
}
