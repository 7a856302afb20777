// Screens switched by UI_Controller.
public enum EScreenType
{
	/// <summary>
	/// Values count up from 0 in this order, so FrontEnd is the default.
	/// </summary>
	FrontEnd,
	TapToStart,
	CoreGame,
	PauseScreen,
	WatchAd,
	GameOver,
	GameOver_ExtraChance,
	GameOver_Gatcha,
	CharacterStore,
	DailyReward,
	InteractiveFTUE
}
