using System;
using System.Collections.Generic;
using System.IO;

namespace UnityShared.Localisation
{
	// The game's texts by key, read from Linguam.txt (KEY=text, one a line) beside the program.
	public class Linguam
	{
		private static Linguam s_instance = null;

		private Dictionary<string, string> m_translations = new Dictionary<string, string>();

		private Linguam()
		{
			foreach( string line in File.ReadAllLines( Path.Combine( AppContext.BaseDirectory, "Linguam.txt" ) ) )
			{
				int split = line.IndexOf( '=' );
				if( split > 0 )
				{
					m_translations[line.Substring( 0, split )] = line.Substring( split + 1 );
				}
			}
		}

		public static Linguam Get()
		{
			if( s_instance == null )
			{
				s_instance = new Linguam();
			}
			return s_instance;
		}

		// a key with no text is shown as it is
		public string GetTranslation(string i_key)
		{
			string translation;
			return m_translations.TryGetValue( i_key, out translation ) ? translation : i_key;
		}
	}
}
