// Daily reward wheel segment; the other values are scene data.
public enum EDailyRewardItem
{
	Nothing
}
