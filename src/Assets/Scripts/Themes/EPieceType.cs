// Kind of themed sprite piece; values are scene data.
public enum EPieceType
{
	Ground,
	Bush
}
