using System;
using System.Collections.Generic;
using System.IO;

namespace UnityShared.Localisation
{
	// The game's texts by key, read from Localisation.txt (KEY=text, one a line) beside the program.
	public class LocalisationManager
	{
		private static LocalisationManager s_instance = null;

		private Dictionary<string, string> m_translations = new Dictionary<string, string>();

		private LocalisationManager()
		{
			// A missing file throws here; s_instance stays null, so the next Get tries again.
			foreach( string line in File.ReadAllLines( Path.Combine( AppContext.BaseDirectory, "Localisation.txt" ) ) )
			{
				int split = line.IndexOf( '=' );
				// Skips lines without '=' or with an empty key; the text itself may contain '='.
				if( split > 0 )
				{
					// A repeated key keeps the last text.
					m_translations[line.Substring( 0, split )] = line.Substring( split + 1 );
				}
			}
		}

		public static LocalisationManager Get()
		{
			if( s_instance == null )
			{
				s_instance = new LocalisationManager();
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
