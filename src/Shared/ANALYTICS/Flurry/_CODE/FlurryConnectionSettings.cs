using System;

/// @brief Flurry Connection Settings Object
public class FlurryConnectionSettings {
    public string m_apiKey;
    public string m_organisation;

    // Inferred per-user, per-instance settings
    public string m_uid;

    /// @brief Flurry Connection Constructor
    /// @details Picks the API-KEY for the current platform and hard-codes the organisation, on the basis
    /// 		 that it is set-in-stone.
    public FlurryConnectionSettings(string apiKeyIOS, string apiKeyAndroid) {
        m_organisation = "velleto";
        m_apiKey = string.Empty;

#if UNITY_ANDROID
        m_apiKey = apiKeyAndroid;
#elif UNITY_IOS
            m_apiKey = apiKeyIOS;
#endif
        m_uid = string.Empty;
    }

    public override string ToString() {
        return "Flurry Conn: " + 
                "api_key=" + m_apiKey + 
                " organisation=" + m_organisation + 
                " uid=" + m_uid;
    }
}
