using UnityEngine;
using UnityEngine.UI;
using UnityShared.Analytics;
using UnityShared.Localisation;
using UnityShared.PushNotifications;
using UnityShared.SocialFeature;

namespace Host
{
	// The Game scene's services: analytics, sign-in, achievements, leaderboards and push notifications.
	public static class GameSceneServices
	{
		public static void Build()
		{
			AnalyticsManager tAnalytics = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
			tAnalytics.m_analyticsServices.AddRange(new[] { AnalyticsServiceTypeID.UnityAnalytics, AnalyticsServiceTypeID.Flurry, AnalyticsServiceTypeID.None });

			SocialManager tSocial = new GameObject("SocialManager").AddComponent<SocialManager>();
			AchievementsManager tAchievements = new GameObject("AchievementsManager").AddComponent<AchievementsManager>();
			tAchievements.Enable_GooglePlayGames = true;
			tAchievements.m_socialManagerRef = tSocial;
			LeaderboardsManager tLeaderboards = new GameObject("LeaderboardsManager").AddComponent<LeaderboardsManager>();
			tLeaderboards.Enable_GooglePlayGames = true;
			tLeaderboards.m_socialManagerRef = tSocial;

			// the in-game popup that asks to allow push notifications, saved hidden: nothing in the game shows it (the
			// game asks through PopUpChoiceController); its buttons answer it, and the manager then hides it
			GameObject tPopup = new GameObject("AllowPushNotificationsPopup", typeof(RectTransform));
			tPopup.SetActive(false);
			tPopup.AddComponent<InGamePushNotifPermissionPopup>();
			GameObject tHeader = new GameObject("Header", typeof(RectTransform));
			tHeader.transform.SetParent(tPopup.transform, false);
			tHeader.AddComponent<Text>();
			tHeader.AddComponent<TranslatedText>().text = "NOTIFICATIONS_POPUP_HEADER";
			new GameObject("PushNotificationsManager").AddComponent<PushNotificationsManagerTG>().GameSpecificAllowPushNotifPopup = tPopup;
		}
	}
}
