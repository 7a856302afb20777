using UnityEngine;

namespace UnityShared.SocialFeature
{
	// Signs the local player in to the platform's social service (Game Center, Google Play Games) at start.
	public class SocialManager : MonoBehaviour
	{
		public bool IsLogged
		{
			get { return IsLoggedIn(); }
		}

		private void Start()
		{
			Social.localUser.Authenticate(OnAuthenticated);
		}

		private void OnAuthenticated(bool i_success)
		{
			Debug.Log("SocialManager: sign-in " + (i_success ? "succeeded as " + Social.localUser.userName : "failed"));
		}

		public bool IsLoggedIn()
		{
			return Social.localUser.authenticated;
		}

		public string GetLoggedInLocalUsername()
		{
			return IsLoggedIn() ? Social.localUser.userName : null;
		}
	}
}
