// Kind of level section piece; values are scene data.
public enum ESectionType
{
	Bush,
	Water
}
