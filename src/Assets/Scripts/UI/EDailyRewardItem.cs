// Daily reward wheel segment: what it gives (the amounts and texts are the wheel's data).
public enum EDailyRewardItem
{
	Nothing,
	Coins10,
	Coins25,
	Coins50,
	Coins100,
	Car,
	FreeSpin
}
