/*
 * Kinds of ad the ad code names: Banner, Interstital and Reward.
 */
namespace UnityShared.Ads
{
	public enum EAdType
	{
		Banner,
		Interstital,
		Reward
	}
}
