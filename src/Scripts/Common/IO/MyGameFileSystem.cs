/*
 * Builds per-feature directory paths under Unity's persistent data folder and converts objects to
 * and from BinaryFormatter bytes, stored either in a file or as a Base64 string. Get lazily
 * creates one shared instance. The two read methods report success through an out flag and return
 * default(T) on failure, while the write methods let exceptions escape.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace UnityShared.IO
{
	public class MyGameFileSystem
	{
		private static MyGameFileSystem s_instance = null;

		/// <summary>
		/// Each format string takes Application.persistentDataPath; for example, a data path of
		/// /data/app yields /data/app/Analytics.
		/// </summary>
		public const string MYGAME_FILESYSTEM_ANALYTICS_LOCAL_DIR_FMT = "{0}/Analytics";
		public const string MYGAME_FILESYSTEM_ACHIEVEMENTS_LOCAL_DIR_FMT = "{0}/Achievements";
		public const string MYGAME_FILESYSTEM_PUSH_NOTIFICATIONS_LOCAL_DIR_FMT = "{0}/PushNotifications";

		private MyGameFileSystem()
		{
			s_instance = null;
		}

		public static MyGameFileSystem Get()
		{
			if( s_instance == null )
			{
				s_instance = new MyGameFileSystem();
			}
			return s_instance;
		}

		public string GetFullPath_AnalyticsLocalDir()
		{
			return string.Format( MYGAME_FILESYSTEM_ANALYTICS_LOCAL_DIR_FMT, Application.persistentDataPath );
		}

		public string GetFullPath_AchievementsDir()
		{
			return string.Format( MYGAME_FILESYSTEM_ACHIEVEMENTS_LOCAL_DIR_FMT, Application.persistentDataPath );
		}

		public string GetFullPath_PushNotificationsDir()
		{
			return string.Format( MYGAME_FILESYSTEM_PUSH_NOTIFICATIONS_LOCAL_DIR_FMT, Application.persistentDataPath );
		}

		public void SerialiseToBinFile<T>(string i_fullPath, T i_itemToSerialise)
		{
			// A null item writes nothing and leaves any existing file untouched; otherwise
			// File.Create replaces the file.
			if( i_itemToSerialise != null )
			{
				BinaryFormatter bf = new BinaryFormatter ();
				using (FileStream file = File.Create (i_fullPath))
				{
					bf.Serialize(file, i_itemToSerialise);
				}
			}
		}

		// serialisation success flag is the 'out' flag
		public T DeserialiseFromBinFile<T>(string i_fullPath, out bool o_successFlag)
		{
			T returnData = default (T);
			o_successFlag = false;
			// A missing file is not logged and simply returns default(T) with the flag false.
			// Errors while reading or casting are logged and also give false.
			if (File.Exists (i_fullPath)) 
			{
				try
				{
					BinaryFormatter bf = new BinaryFormatter ();
					using (FileStream file = File.Open (i_fullPath, FileMode.Open))
					{
						returnData = (T)bf.Deserialize (file);
					}
					o_successFlag = true;
				}
				catch (System.Exception ex)
				{
					Debug.LogError( ex.Message );
				}
			}
			return returnData;
		}

		// SERIALISATION...
		public string SerialiseToBinString<T>(T i_itemToSerialise)
		{
			string serialisedDataStr = null;
			if( i_itemToSerialise != null )
			{
				using (MemoryStream memStream = new MemoryStream())
				{
					var bf = new BinaryFormatter();
					bf.Serialize(memStream, i_itemToSerialise);
					// Base64 turns the binary bytes into text, which DeserialiseFromBinString
					// reverses.
					serialisedDataStr = System.Convert.ToBase64String(memStream.ToArray());
				}
			}
			return serialisedDataStr;
		}

		// serialisation success flag is the 'out' flag
		public T DeserialiseFromBinString<T>(string i_str, out bool o_successFlag)
		{
			T returnData = default (T);
			o_successFlag = false;
			try
			{
				// A null or non-Base64 string throws here and is caught. So passing the null that
				// SerialiseToBinString returns for a null item yields default(T) with a false
				// flag.
				byte[] bytes = System.Convert.FromBase64String(i_str);
				using(MemoryStream memStream = new MemoryStream(bytes))
				{
					var bf = new BinaryFormatter();
					returnData = (T)bf.Deserialize(memStream);
				}
				o_successFlag = true;
			}
			catch(System.Exception)
			{
				o_successFlag = false;
			}
			return returnData;
		}
	}
}
