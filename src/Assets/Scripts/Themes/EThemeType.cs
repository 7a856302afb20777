// Level themes; Noof is the count after the last theme.
public enum EThemeType
{
	Racing,
	Winter,
	Noof
}
