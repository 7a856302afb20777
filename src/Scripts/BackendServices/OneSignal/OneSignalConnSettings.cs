public class OneSignalConnSettings
{
	public string m_apiKey;
	public string m_organisation;
	public string m_uid;
	public string m_googleProjectNumber;

	public OneSignalConnSettings(string apiKeyIOS, string apiKeyAndroid, string googleProjectNumber)
    {
		m_organisation	= "examplestudio";
		m_apiKey		= string.Empty;
		m_uid			= string.Empty;
		m_googleProjectNumber = string.Empty;

		#if UNITY_IOS
			m_apiKey		= apiKeyIOS;
			m_googleProjectNumber = string.Empty; // nothing required
		#else
			m_apiKey		= apiKeyAndroid;
			m_googleProjectNumber = googleProjectNumber;
		#endif
    }

	public override string ToString()
	{
		return "OneSignal Conn Settings: api_key=" + m_apiKey +
				" organisation=" + m_organisation + " uid=" + m_uid;
	}
}
